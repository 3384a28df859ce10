// Stand-in for Steamworks.NET's handle and callback types that the scripts use: SteamAPICall_t,
// SteamLeaderboard_t, LeaderboardScoreUploaded_t and ELeaderboardUploadScoreMethod.
namespace Steamworks
{
    /// <summary>
    /// Handle of one asynchronous Steam call; a CallResult is set on it to receive the call's result.
    /// </summary>
    public struct SteamAPICall_t
    {
        internal ulong m_SteamAPICall;
    }

    /// <summary>
    /// Handle of one leaderboard; the stand-in keeps the scores of each handle apart.
    /// </summary>
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public enum ELeaderboardUploadScoreMethod
    {
        /// <summary>
        /// The board keeps the user's score only when the new one is better.
        /// </summary>
        k_ELeaderboardUploadScoreMethodKeepBest
    }

    /// <summary>
    /// Result of SteamUserStats.UploadLeaderboardScore.
    /// </summary>
    public struct LeaderboardScoreUploaded_t
    {
        public bool m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        /// <summary>The score that was sent.</summary>
        public int m_nScore;
        /// <summary>Whether the score kept on the board changed.</summary>
        public bool m_bScoreChanged;
        /// <summary>The user's rank on the board after the upload.</summary>
        public int m_nGlobalRankNew;
    }
}
