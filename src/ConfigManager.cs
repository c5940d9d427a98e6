/*
 * Sorts loaded IAP config rows into three product-ID lists, and gives a singleton a generic way to
 * create and fill config tables. ConfigIAPData sorts each record by its purchase type once the
 * base table reports its data as loaded. LoadDataConfig builds a table only while the caller's
 * field is still null. It reads each given asset path into that one table between a begin-append
 * and an end-append call.
 */
using Evvezo.Utils;
using UnityEngine;
public class ConfigIAPData : GConfigDataTable<ConfigIAPItem>
{
	/// <summary>
	/// IAP product included
	/// </summary>
	public System.Collections.Generic.List<string> consumableProductIDs = new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string> nonConsumableProductIDs = new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string> subscriptionProductIDs = new System.Collections.Generic.List<string>();
	public ConfigIAPData() : base("ConfigIAPData"){}

	protected override void OnDataLoaded()
	{
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			ConfigIAPItem configValue = records[i];
			switch (configValue.type)
			{
			case InAppPurchaseType.CONSUMABLE:
				consumableProductIDs.Add(configValue.productID);
				break;
			case InAppPurchaseType.NON_CONSUMABLE:
				nonConsumableProductIDs.Add(configValue.productID);
				break;
			case InAppPurchaseType.SUBSCRIPTIONS:
				subscriptionProductIDs.Add(configValue.productID);
				break;
			// Rows whose type is not one of the three known purchase types are logged and kept out
			// of every list.
			default:
				Debug.LogError("CAN NOT DEFINE TYPE IAP OF PRODUCT ID "+configValue.productID);
				break;
			}
		}
	}	
}
public class ConfigManager : Singleton<ConfigManager>
{
	public ConfigString configString;
	public ConfigIAPData configIAPData;
	public ConfigUserLevel configUserLevel;
	public ConfigDailyReward configDailyReward;
	public ConfigRoadData configRoadData;
	public ConfigSongData configSongData;
	public ConfigBallData configBallData;
	public ConfigChallengeData configChallengeData;
	public ConfigGiftData configGiftData;
	
	/// <summary>
	/// The ref parameter puts the new table straight into the caller's field, so a second call for
	/// the same field does nothing because the field is no longer null.
	/// </summary>
	private void LoadDataConfig<TConfigTable>(ref TConfigTable configTable, params string[] dataPaths) where TConfigTable : IConfigDataTable, new()
	{
		if (configTable == null)
		{
			configTable = new TConfigTable();
			configTable.BeginLoadAppend();
			foreach (var dataPath in dataPaths)
			{
				configTable.LoadFromAssetPath(dataPath);
			}
			configTable.EndLoadAppend();
		}
	}
}
