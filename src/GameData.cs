using System.Collections.Generic;

/// <summary>
/// Games played and the profile's own copy of the characters with their unlock state.
/// </summary>
public class GameData
{
    public int totalGamePlay;
    public List<ItemInfo> characterUnclock = new List<ItemInfo>();
}
