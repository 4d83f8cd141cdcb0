// Stand-in for the Steam client: the SteamManager script and the Steamworks.NET calls the game
// makes. No Steam runs here: one local account, stats, achievements and leaderboards kept in
// memory; results arrive through SteamAPI.RunCallbacks in a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    /// <summary>True once the stand-in client is up.</summary>
    public static bool Initialized => instance != null;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        // No SteamAPI.Init call is made, so Initialized is true as soon as the first Awake runs;
        // the Steamworks.NET script sets it only when Steam starts, and shuts Steam down again on
        // destroy.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update() => SteamAPI.RunCallbacks();
}

namespace Steamworks
{
    public struct AppId_t { public uint m_AppId; public AppId_t(uint value) { m_AppId = value; } }
    public struct CSteamID { public ulong m_SteamID; public CSteamID(ulong id) { m_SteamID = id; } }
    public struct SteamAPICall_t { public ulong m_SteamAPICall; public override string ToString() => m_SteamAPICall.ToString(); }
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; public override string ToString() => m_SteamLeaderboard.ToString(); }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

    public struct CGameID
    {
        readonly ulong id;
        public CGameID(AppId_t app) { id = app.m_AppId; }
        public static explicit operator ulong(CGameID g) => g.id;
    }

    public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone, k_ELeaderboardSortMethodAscending, k_ELeaderboardSortMethodDescending }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone, k_ELeaderboardDisplayTypeNumeric }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone, k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser, k_ELeaderboardDataRequestFriends, k_ELeaderboardDataRequestUsers }

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; }
    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore; public byte m_bScoreChanged; public int m_nGlobalRankNew; public int m_nGlobalRankPrevious; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; public int m_cDetails; }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate func;
        Callback(DispatchDelegate func) { this.func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> c = new Callback<T>(func);
            // The listener is never removed, even after the returned Callback is dropped; a
            // Steamworks.NET Callback unregisters when it is disposed.
            SteamAPI.listeners.Add(r => { if (r is T t) c.func(t); });
            return c;
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        readonly APIDispatchDelegate func;
        CallResult(APIDispatchDelegate func) { this.func = func; }

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        /// <summary>
        /// A second Set leaves the earlier call registered, a func given here serves only this
        /// call, and bIOFailure is always false; in Steamworks.NET, Set cancels the earlier call
        /// and keeps the new func.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) =>
            SteamAPI.calls[hAPICall.m_SteamAPICall] = r => (func ?? this.func)((T)r, false);
    }

    public static class SteamAPI
    {
        internal static readonly List<Action<object>> listeners = new List<Action<object>>();
        internal static readonly Dictionary<ulong, Action<object>> calls = new Dictionary<ulong, Action<object>>();
        static readonly List<(ulong call, object result)> queue = new List<(ulong, object)>();
        static ulong lastCall;

        internal static void Post(object callback) => queue.Add((0, callback));

        internal static SteamAPICall_t Call(object result)
        {
            queue.Add((++lastCall, result));
            return new SteamAPICall_t { m_SteamAPICall = lastCall };
        }

        /// <summary>Delivers what was queued before this call.</summary>
        public static void RunCallbacks()
        {
            var due = queue.ToList();
            queue.Clear();
            foreach (var (call, result) in due)
            {
                if (call == 0) listeners.ToList().ForEach(l => l(result));
                else if (calls.Remove(call, out Action<object> a)) a(result);
            }
        }

        internal static void Reset()
        {
            listeners.Clear();
            calls.Clear();
            queue.Clear();
        }
    }

    /// <summary>The stand-in's one account and its data (not a Steamworks API).</summary>
    public static class SteamClient
    {
        public const uint AppId = 1;
        public const ulong UserId = 1;
        /// <summary>The account's name: STEAM_USER, or "Player".</summary>
        public static string PersonaName = Environment.GetEnvironmentVariable("STEAM_USER") ?? "Player";
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        internal static readonly HashSet<string> achieved = new HashSet<string>(), stored = new HashSet<string>();
        internal static readonly List<Board> boards = new List<Board> { Main() };
        internal static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

        internal class Board
        {
            public string name;
            public ELeaderboardSortMethod sort;
            public List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();

            public void Rank()
            {
                entries = (sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? entries.OrderBy(e => e.m_nScore) : entries.OrderByDescending(e => e.m_nScore)).ToList();
                for (int i = 0; i < entries.Count; i++) entries[i] = new LeaderboardEntry_t { m_steamIDUser = entries[i].m_steamIDUser, m_nScore = entries[i].m_nScore, m_cDetails = entries[i].m_cDetails, m_nGlobalRank = i + 1 };
            }

            public int RankOf(ulong user) => entries.FirstOrDefault(e => e.m_steamIDUser.m_SteamID == user).m_nGlobalRank;
        }

        /// <summary>A fresh account: no stats, achievements, boards or pending results.</summary>
        public static void Reset()
        {
            stats.Clear(); achieved.Clear(); stored.Clear(); boards.Clear(); downloads.Clear();
            boards.Add(Main());
            SteamAPI.Reset();
        }

        /// <summary>The board set up for the app on Steam: "Main", highest score first.</summary>
        static Board Main() => new Board { name = "Main", sort = ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending };

        internal static Board BoardOf(SteamLeaderboard_t h) =>
            h.m_SteamLeaderboard > 0 && (int)h.m_SteamLeaderboard <= boards.Count ? boards[(int)h.m_SteamLeaderboard - 1] : null;

        internal static SteamAPICall_t Found(Board b) => SteamAPI.Call(new LeaderboardFindResult_t
        {
            m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = b == null ? 0 : (ulong)boards.IndexOf(b) + 1 },
            m_bLeaderboardFound = (byte)(b == null ? 0 : 1)
        });

        internal static SteamAPICall_t Downloaded(SteamLeaderboard_t h, IEnumerable<LeaderboardEntry_t> entries)
        {
            downloads.Add(entries.ToArray());
            return SteamAPI.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = h,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count },
                m_cEntryCount = downloads[downloads.Count - 1].Length
            });
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(SteamClient.AppId);
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => new CSteamID(SteamClient.UserId);
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamClient.PersonaName;
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = SteamClient.AppId, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() });
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            // Every name gives true, an unknown stat reading as 0, and SetStat and SetAchievement
            // also always give true; Steam returns false for a name the app does not define.
            SteamClient.stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamClient.stats[pchName] = nData;
            return true;
        }

        /// <summary>Achieved once stored.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            // Steam also returns false for an unknown achievement name, and reports an achievement
            // as achieved as soon as SetAchievement is called, not only after StoreStats.
            pbAchieved = SteamClient.stored.Contains(pchName);
            return true;
        }

        /// <summary>
        /// Steam gives the achievement's configured display text; here the "name" key echoes the
        /// API name and every other key, such as "desc", gives an empty string.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey) => pchKey == "name" ? pchName : "";

        public static bool SetAchievement(string pchName) => SteamClient.achieved.Add(pchName) || true;

        /// <summary>Stores what was set; each newly stored achievement shows one line, as Steam's overlay would.</summary>
        public static bool StoreStats()
        {
            foreach (string a in SteamClient.achieved.Where(SteamClient.stored.Add).ToList())
            {
                Console.WriteLine("Steam: achievement " + a + " unlocked");
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = SteamClient.AppId, m_rgchAchievementName = a });
            }
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = SteamClient.AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) =>
            SteamClient.Found(SteamClient.boards.FirstOrDefault(b => b.name == pchLeaderboardName));

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            SteamClient.Board b = SteamClient.boards.FirstOrDefault(x => x.name == pchLeaderboardName);
            // The display type is ignored here, while Steam records it with a board it creates.
            if (b == null) SteamClient.boards.Add(b = new SteamClient.Board { name = pchLeaderboardName, sort = eLeaderboardSortMethod });
            return SteamClient.Found(b);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers) =>
            SteamClient.Downloaded(hSteamLeaderboard, SteamClient.BoardOf(hSteamLeaderboard)?.entries.Where(e => prgUsers.Take(cUsers).Any(u => u.m_SteamID == e.m_steamIDUser.m_SteamID)) ?? new LeaderboardEntry_t[0]);

        /// <summary>Global ranks nRangeStart to nRangeEnd, both included.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) =>
            SteamClient.Downloaded(hSteamLeaderboard, SteamClient.BoardOf(hSteamLeaderboard)?.entries.Where(e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd) ?? new LeaderboardEntry_t[0]);

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            int n = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
            LeaderboardEntry_t[] got = n > 0 && n <= SteamClient.downloads.Count ? SteamClient.downloads[n - 1] : new LeaderboardEntry_t[0];
            // pDetails is never filled here, and UploadLeaderboardScore keeps only the count of
            // the details, not their values; Steam stores the details and copies them back.
            pLeaderboardEntry = index < got.Length ? got[index] : default;
            return index < got.Length;
        }

        /// <summary>ForceUpdate replaces the user's score; KeepBest keeps the better one for the board's sort.</summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamClient.Board b = SteamClient.BoardOf(hSteamLeaderboard);
            if (b == null) return SteamAPI.Call(new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore });
            ulong me = SteamClient.UserId;
            int previous = b.RankOf(me);
            LeaderboardEntry_t old = b.entries.FirstOrDefault(e => e.m_steamIDUser.m_SteamID == me);
            bool ascending = b.sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending;
            bool better = previous == 0 || (ascending ? nScore < old.m_nScore : nScore > old.m_nScore);
            bool change = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || better;
            if (change)
            {
                b.entries.RemoveAll(e => e.m_steamIDUser.m_SteamID == me);
                b.entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(me), m_nScore = nScore, m_cDetails = cScoreDetailsCount });
                b.Rank();
            }
            return SteamAPI.Call(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore,
                m_bScoreChanged = (byte)(change && (previous == 0 || nScore != old.m_nScore) ? 1 : 0),
                m_nGlobalRankNew = b.RankOf(me), m_nGlobalRankPrevious = previous
            });
        }
    }
}
