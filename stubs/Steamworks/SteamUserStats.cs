// Stand-in for Steamworks.NET's SteamUserStats: leaderboard uploads, stats and achievements, kept
// in memory for this run of the game and printed as they happen.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        /// <summary>The user's kept score on each leaderboard handle.</summary>
        private static readonly Dictionary<ulong, int> leaderboardScores = new Dictionary<ulong, int>();
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly HashSet<string> achievements = new HashSet<string>();

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) { return Leaderboards.Find(pchLeaderboardName); }

        /// <summary>
        /// Sends the user's score to the board. With KeepBest the board keeps the higher of the
        /// kept and the new score. The result goes to the CallResult set on the returned call.
        /// Score details (pScoreDetails) are not kept.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            int keptScore;
            bool hasScore = leaderboardScores.TryGetValue(hSteamLeaderboard.m_SteamLeaderboard, out keptScore);
            bool changed = !hasScore || nScore > keptScore;
            if (changed)
            {
                leaderboardScores[hSteamLeaderboard.m_SteamLeaderboard] = nScore;
            }
            Debug.Log("[Steam] Leaderboard " + hSteamLeaderboard.m_SteamLeaderboard + ": sent " + nScore
                + ", kept " + leaderboardScores[hSteamLeaderboard.m_SteamLeaderboard]);

            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_bSuccess = true;
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;
            result.m_bScoreChanged = changed;
            // The board holds one entry per user and this is the only user, so the entry ranks 1st.
            result.m_nGlobalRankNew = 1;
            return SteamCallResults.Complete(result);
        }

        /// <summary>
        /// Reads a stat; a stat never set reads 0.
        /// </summary>
        public static void GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
        }

        public static void SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            Debug.Log("[Steam] Stat " + pchName + " set to " + nData);
        }

        public static void GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
        }

        public static void SetAchievement(string pchName)
        {
            achievements.Add(pchName);
            Debug.Log("[Steam] Achievement " + pchName + " unlocked");
        }

        /// <summary>
        /// Commits the stats and achievements set so far (here: prints them).
        /// </summary>
        public static void StoreStats()
        {
            List<string> statTexts = new List<string>();
            foreach (KeyValuePair<string, int> stat in stats)
            {
                statTexts.Add(stat.Key + "=" + stat.Value);
            }
            Debug.Log("[Steam] Stats stored: " + string.Join(", ", statTexts)
                + "; achievements: " + string.Join(", ", achievements));
        }
    }
}
