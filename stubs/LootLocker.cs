// Stand-in for the LootLocker SDK and its leaderboard server: the server is kept in memory for the life of the
// process, and every callback is answered at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LootLocker.Requests
{
    public class LootLockerResponse
    {
        public bool success;
        public string Error;
    }

    public class LootLockerSessionResponse : LootLockerResponse
    {
        public int player_id;
    }

    public class LootLockerScoreListResponse : LootLockerResponse
    {
        public LootLockerLeaderboardMember[] items;
    }

    public class LootLockerPlayer
    {
        public int id;
        public string name = "";
    }

    public class LootLockerLeaderboardMember
    {
        public int rank;
        public int score;
        public LootLockerPlayer player;
    }

    public static class LootLockerSDKManager
    {
        const string GuestKey = "LootLockerGuestPlayerID";
        static readonly List<LootLockerPlayer> players = new List<LootLockerPlayer>();
        /// <summary>Leaderboard id to player id to score.</summary>
        static readonly Dictionary<int, Dictionary<int, int>> boards = new Dictionary<int, Dictionary<int, int>>();
        static LootLockerPlayer session;

        /// <summary>The device's guest player is made on its first session and its id kept in PlayerPrefs.</summary>
        public static void StartGuestSession(Action<LootLockerSessionResponse> onComplete)
        {
            int id = PlayerPrefs.GetInt(GuestKey);
            if (id == 0)
            {
                players.Add(new LootLockerPlayer { id = players.Count + 1 });
                id = players.Count;
                PlayerPrefs.SetInt(GuestKey, id);
            }
            session = players[id - 1];
            onComplete(new LootLockerSessionResponse { success = true, player_id = id });
        }

        public static void SubmitScore(string memberId, int score, int leaderboardId, Action<LootLockerResponse> onComplete)
        {
            var player = players.FirstOrDefault(p => p.id.ToString() == memberId);
            if (session == null || player == null)
            {
                onComplete(new LootLockerResponse { Error = session == null ? "no session" : "no player '" + memberId + "'" });
                return;
            }
            if (!boards.TryGetValue(leaderboardId, out var board)) boards[leaderboardId] = board = new Dictionary<int, int>();
            board[player.id] = score;
            onComplete(new LootLockerResponse { success = true });
        }

        /// <summary>Highest first, ranks from 1; skips <paramref name="after"/> entries and returns at most <paramref name="count"/>.</summary>
        public static void GetScoreList(int leaderboardId, int count, int after, Action<LootLockerScoreListResponse> onComplete)
        {
            var board = boards.TryGetValue(leaderboardId, out var found) ? found : new Dictionary<int, int>();
            var items = board.OrderByDescending(entry => entry.Value)
                .Select((entry, i) => new LootLockerLeaderboardMember { rank = i + 1, score = entry.Value, player = players[entry.Key - 1] });
            onComplete(new LootLockerScoreListResponse { success = true, items = items.Skip(after).Take(count).ToArray() });
        }

        public static void SetPlayerName(string name, Action<LootLockerResponse> onComplete)
        {
            if (session == null || name == "")
            {
                onComplete(new LootLockerResponse { Error = session == null ? "no session" : "empty name" });
                return;
            }
            session.name = name;
            onComplete(new LootLockerResponse { success = true });
        }
    }
}
