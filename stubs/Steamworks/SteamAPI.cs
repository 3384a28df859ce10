// Stand-in for Steamworks.NET's SteamAPI, SteamFriends and the leaderboard look-up: the Steam client is
// not here, so the API starts as a local user (named by the machine's user) and its overlay prints
// what it would open.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() { return true; }

        /// <summary>The stand-in's calls answer when they are set, so there is nothing left to run.</summary>
        public static void RunCallbacks() { }

        public static void Shutdown() { }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }

        public static void ActivateGameOverlay(string dialog) { Debug.Log("[Steam] Overlay: " + dialog); }
    }

    /// <summary>Result of SteamUserStats.FindLeaderboard.</summary>
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    internal static class Leaderboards
    {
        private static readonly Dictionary<string, ulong> handles = new Dictionary<string, ulong>();

        /// <summary>Each board name gets its own handle, the same on every look-up.</summary>
        internal static SteamAPICall_t Find(string name)
        {
            if (!handles.TryGetValue(name, out ulong handle)) handles[name] = handle = (ulong)handles.Count + 1;
            return SteamCallResults.Complete(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = handle },
                m_bLeaderboardFound = 1,
            });
        }
    }
}
