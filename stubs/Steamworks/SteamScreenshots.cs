// Stand-in for Steamworks.NET's SteamScreenshots: the overlay's screenshot is not here, so the
// trigger is printed.
using UnityEngine;

namespace Steamworks
{
    public static class SteamScreenshots
    {
        public static void TriggerScreenshot()
        {
            Debug.Log("[Steam] Screenshot triggered");
        }
    }
}
