/// <summary>
/// Level table, indexed by level, that maps experience totals to level records and to levels
/// gained.
/// </summary>
public class ConfigUserLevel : GConfigDataTable<ConfigUserLevelItem>
{
    public ConfigUserLevel() : base("ConfigUserLevel")
    {
    }

    protected override void OnDataLoaded()
    {
        RebuildIndexField<int>("level");
    }
    public ConfigUserLevelItem GetConfigUserByLevel(int level)
    {
        // Levels above the last record's level get that last record, and level 1 gets a fresh
        // default item with zero experience instead of a table lookup.
        if (level > GetMaxLevel())
        {
            return records[records.Count - 1];
        }
        else if (level == 1)
        {
            return new ConfigUserLevelItem();
        }
        else
        {
            return FindRecordByIndex<int>("level", level);
        }
    }
    public int GetMaxLevel()
    {
        return records[records.Count - 1].level;
    }
    public int GetToatalExpMaxLevel()
    {
        return records[records.Count - 1].expTotal;
    }
    /// <summary>
    /// When currentLevel is above 1, counts consecutive records from index currentLevel - 1 whose
    /// expTotal is at most totalExp. When currentLevel is 1, returns the index of the first record
    /// whose expTotal exceeds totalExp; for example, totals 100, 300, 600 with 350 give 2, and the
    /// result is 0 if no record exceeds it.
    /// </summary>
    public int GetTotalLevelUpAfterAddExp(int totalExp, int currentLevel)
    {
        int levelRecord = records.Count;
        int levelIndex = currentLevel - 1;
        int totalLevel = 0;
        for (int i = levelIndex; i < levelRecord; i++)
        {

            if (currentLevel > 1)
            {
                if ((totalExp - records[i].expTotal) < 0)
                {
                    break;
                }
                else
                {
                    totalLevel++;
                }
            }
            else
            {
                if ((totalExp - records[i].expTotal) < 0)
                {
                    totalLevel = i;
                    break;
                }
            }
        }
        return totalLevel;
    }
}
