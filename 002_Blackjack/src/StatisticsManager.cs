/*
 * A lazily created singleton that owns the statistics managers and routes game events to them. The
 * match, room and store managers are built with the instance, so the first Instance access reads
 * PlayerPrefs and GameConfig. The round manager exists only after OnGameSceneLoad supplies a
 * Dealer, so GetRoundStats depends on that call. The expected order is OnGameSceneLoad, then
 * OnMatchStart with the mode name, then the rounds, then OnMatchEnd.
 */
using Blackjack.Configuration;
using Blackjack.Game;
using System.Collections.Generic;

public class StatisticsManager
{
    private static StatisticsManager instance;

    private RoomStatsManager roomStatsManager;
    private MatchStatsManager matchStatsManager;
    private RoundStatsManager roundStatsManager;
    private StoreStatsManager storeStatsManager;

    public StatisticsManager()
    {
        this.matchStatsManager = new MatchStatsManager();
        this.roomStatsManager = new RoomStatsManager();
        this.storeStatsManager = new StoreStatsManager();
    }

    public static StatisticsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StatisticsManager();
            }
            return instance;
        }
    }

    public bool HasNewMatchStats
    {
        get
        {
            return matchStatsManager.HasNewMatchStats;
        }
        set
        {
            matchStatsManager.HasNewMatchStats = value;
        }
    }

    /// <summary>
    /// Each call builds a new RoundStatsManager, which takes over the dealer callbacks, and
    /// subscribes the match and room managers to it.
    /// </summary>
    public void OnGameSceneLoad(Dealer dealer)
    {
        roundStatsManager = new RoundStatsManager(dealer);

        matchStatsManager.OnGameSceneLoad(roundStatsManager);
        roomStatsManager.OnGameSceneLoad(roundStatsManager);
    }

    /// <summary>
    /// Starts a new MatchStats and sets the mode whose RoomStats receive the following rounds.
    /// </summary>
    public void OnMatchStart(string gameModeName)
    {
        matchStatsManager.OnMatchStart();
        roomStatsManager.OnMatchStart(gameModeName);
    }

    public void OnMatchEnd()
    {
        matchStatsManager.OnMatchEnd();
    }

    public void OnStoreOpened()
    {
        this.storeStatsManager.OnStoreOpened();
    }

    /// <summary>
    /// Counts a validated purchase and adds ltvWeight to the lifetime value.
    /// </summary>
    public void OnValidateSuccess(double ltvWeight)
    {
        this.storeStatsManager.OnValidateSuccess(ltvWeight);
    }

    public RoomStats GetCurrentRoomStats()
    {
        return roomStatsManager.GetCurrentRoomStats();
    }

    public RoomStats GetRoomStats(string name)
    {
        return roomStatsManager.GetRoomStats(name);
    }

    public MatchStats GetMatchStats()
    {
        return matchStatsManager.MatchStats;
    }

    public RoundStats GetRoundStats()
    {
        return roundStatsManager.RoundStats;
    }

    /// <summary>
    /// Builds a fresh GameStatistics on each call, so room totals are never added twice.
    /// </summary>
    public GameStatistics GenerateGameStatistics()
    {
        GameStatistics gameStatistics = new GameStatistics();

        Dictionary<string, RoomStats> roomsStatsDict = roomStatsManager.GetAllRoomsStats();
        gameStatistics.ComputeRoomsStats(roomsStatsDict);

        return gameStatistics;
    }

    public StoreStats GetStoreStats()
    {
        return this.storeStatsManager.GetStoreStats();
    }
}
