// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: an interstitial loads at once
// (or fails, when a test asks), and a shown one is dismissed on the next frame, as a user closing it. AdFailedToLoadEventArgs is in src/.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        // Set by a test: the next load fails, as it does with no network.
        public static bool StandInFailNextLoad;

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (StandInFailNextLoad)
            {
                StandInFailNextLoad = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network error" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Host.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
