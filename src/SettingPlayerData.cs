/// <summary>
/// The song gameplay loads and the character it uses.
/// </summary>
public class SettingPlayerData
{
    public int song;
    public int character;
}
