/*
 * Loads StoreStats from a JSON string in PlayerPrefs when constructed, or starts empty if none is
 * stored. It rewrites that string after each store-open or validated-purchase event.
 */
using Newtonsoft.Json;
using UnityEngine;

public class StoreStatsManager
{
    private const string STORE_STATS_KEY = "store_stats";

    private StoreStats storeStats;

    public StoreStatsManager()
    {
        LoadStoreStats();
    }

    public void OnStoreOpened()
    {
        this.storeStats.storeScreenOpened++;

        SaveStoreStats();
    }

    /// <summary>
    /// Example: two purchases with weights 4.99 and 9.99 give purchases 2 and lifeTimeValue 14.98.
    /// </summary>
    public void OnValidateSuccess(double ltvWeight)
    {
        this.storeStats.purchases++;
        this.storeStats.lifeTimeValue += ltvWeight;

        SaveStoreStats();
    }

    private void SaveStoreStats()
    {
        string storeStatsString = JsonConvert.SerializeObject(storeStats);
        PlayerPrefs.SetString(STORE_STATS_KEY, storeStatsString);
    }

    private void LoadStoreStats()
    {
        string storeStatsString = PlayerPrefs.GetString(STORE_STATS_KEY, string.Empty);
        if (string.IsNullOrEmpty(storeStatsString))
        {
            storeStats = new StoreStats();
        }
        else
        {
            storeStats = JsonConvert.DeserializeObject<StoreStats>(storeStatsString);
        }
    }

    /// <summary>
    /// Returns the live object, so later events change what callers hold.
    /// </summary>
    public StoreStats GetStoreStats()
    {
        return this.storeStats;
    }
}
