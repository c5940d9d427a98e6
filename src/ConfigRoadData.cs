/*
 * Road config table that indexes rows by id and answers which roads a player level has unlocked.
 */
using System.Collections.Generic;
public class ConfigRoadData : GConfigDataTable<ConfigRoadItem>
{
	private List<ConfigRoadItem> roadData = new List<ConfigRoadItem>();
    #region Constructors

    public ConfigRoadData() : base("ConfigRoadData")
    {
    }

    #endregion

    protected override void OnDataLoaded()
    {
        RebuildIndexField<int>("id");
    }
    /// <summary>
    /// Fills roadData from records on first use and then returns that same list, so any edits a
    /// caller makes carry into later calls.
    /// </summary>
    public List<ConfigRoadItem> GetRoadData()
	{
        if(roadData.Count <= 0)
        {
            foreach(ConfigRoadItem roaditem in records)
            {
                roadData.Add(roaditem);
            }
        }
        return roadData;
	}
    /// <summary>
    /// Counts roads whose levelUnlock is at or below level; for example, unlock levels 1, 3 and 5
    /// at level 3 give 2.
    /// </summary>
    public int GetNumberRoadUserHaveByLevel(int level)
    {
        int numberRoadUserHave = 0;
        List<ConfigRoadItem> roadDataList = GetRoadData();
        foreach (ConfigRoadItem roaditem in roadDataList)
        {
            if(roaditem.levelUnlock <= level)
            {
                numberRoadUserHave++;
            }
        }
        return numberRoadUserHave;
    }
    /// <summary>
    /// Returns the ids of roads unlocked at exactly this level.
    /// </summary>
    public List<int> GetRoadListByLevel(int level)
    {
        List<int> roadList = new List<int>(5);
        foreach(ConfigRoadItem roaditem in records)
        {
            if (roaditem.levelUnlock == level)
            {
                roadList.Add(roaditem.id);
            }
        }
        return roadList;
    }
}
