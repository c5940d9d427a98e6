/// <summary>
/// Declares no members, so an instance carries no data at all.
/// </summary>
public class ConfigChallengeData
{
}
