/// <summary>
/// Serializable store counters saved as JSON by StoreStatsManager.
/// </summary>
[System.Serializable]
public class StoreStats
{
    public int storeScreenOpened;

    public double lifeTimeValue;
    public int purchases;
}
