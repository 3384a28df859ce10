// Stand-in for the Google Mobile Ads Unity plugin's event arguments (namespace GoogleMobileAds.Api):
// AdFailedToLoadEventArgs for a failed load and Reward for a rewarded ad watched to its end.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class Reward : EventArgs
    {
    }
}
