/*
 * Keeps one RoomStats per game mode, saved as a JSON dictionary under a single PlayerPrefs key.
 * The constructor loads it and adds an empty entry for every mode in GameConfig. OnMatchStart
 * selects the current mode, and each round end folds the round into that mode's entry and rewrites
 * the whole dictionary.
 */
using UnityEngine;
using Blackjack;
using Blackjack.Configuration;
using Blackjack.Game;
using Newtonsoft.Json;
using System.Collections.Generic;
using Manifesto.GameModes;

public class RoomStatsManager
{
    private const string ROOM_STATS_KEY = "room_stats";
    private Dictionary<string, RoomStats> roomStatsDict;

    private string currentGameMode;

    public RoomStatsManager()
    {
        LoadRoomStats();
    }

    public void OnGameSceneLoad(RoundStatsManager roundStatsManager)
    {
        roundStatsManager.OnRoundEndCallback += OnRoundEnd;
    }

    public void OnMatchStart(string gameModeName)
    {
        currentGameMode = gameModeName;
    }

    /// <summary>
    /// currentGameMode must be a key in the dictionary, or the indexer throws; CheckRoomStats
    /// ensures this for every configured mode.
    /// </summary>
    private void OnRoundEnd(RoundStats roundStats)
    {
        roomStatsDict[currentGameMode].ComputeRoundStats(roundStats);
        SaveRoomStats();
    }

    private void SaveRoomStats()
    {
        string roomStatsString = JsonConvert.SerializeObject(roomStatsDict);
        PlayerPrefs.SetString(ROOM_STATS_KEY, roomStatsString);
    }

    private void LoadRoomStats()
    {
        string roomStatsString = PlayerPrefs.GetString(ROOM_STATS_KEY, string.Empty);

        // Both branches run CheckRoomStats, so modes added to the config after the data was saved
        // still get an entry. Entries for modes no longer configured are kept.
        if (string.IsNullOrEmpty(roomStatsString))
        {
            roomStatsDict = new Dictionary<string, RoomStats>();
            CheckRoomStats();
        }
        else
        {
            roomStatsDict = JsonConvert.DeserializeObject<Dictionary<string, RoomStats>>(roomStatsString);
            CheckRoomStats();
        }
    }

    private void CheckRoomStats()
    {
        List<GameMode> gameModes = GameConfig.Instance.ModesConfig.GameModes;

        for (int i = 0; i < gameModes.Count; i++)
        {
            if (!roomStatsDict.ContainsKey(gameModes[i].Name))
            {
                roomStatsDict.Add(gameModes[i].Name, new RoomStats());
            }
        }
    }

    public RoomStats GetCurrentRoomStats()
    {
        return GetRoomStats(currentGameMode);
    }

    /// <summary>
    /// Unknown names log an error and return null, so callers must handle null.
    /// </summary>
    public RoomStats GetRoomStats(string gameModeName)
    {
        if (roomStatsDict.ContainsKey(gameModeName))
        {
            return roomStatsDict[gameModeName];
        }
        else
        {
            Debug.LogError($"[RoomStatsManager]There are no room statistics for this identifier: {gameModeName}");
        }
        return null;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy; changes made through it are written out at the next
    /// save.
    /// </summary>
    public Dictionary<string, RoomStats> GetAllRoomsStats()
    {
        return roomStatsDict;
    }
}
