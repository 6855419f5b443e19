// Stand-in for the Google Mobile Ads Unity plug-in (namespace GoogleMobileAds.Api, rewarded video).
// A plain stand-in with no network: events reach the game on the frame loop (Engine.Post). A load succeeds at once,
// or fails with "No fill" when RewardBasedVideoAd.StubNoFill (env GARDEN_NOFILL=1); Show rewards, then closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return instance; } }

        public static bool StubNoFill = Environment.GetEnvironmentVariable("GARDEN_NOFILL") == "1";

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Engine.Post(() =>
            {
                loaded = !StubNoFill;
                if (loaded) Raise(OnAdLoaded, EventArgs.Empty);
                else Raise(OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No fill" });
            });
        }

        public bool IsLoaded() { return loaded; }

        // Raises OnAdRewarded, then OnAdClosed, each in its own posted action (in that order).
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Post(() => Raise(OnAdRewarded, new Reward { Type = "Reward", Amount = 1 }));
            Engine.Post(() => Raise(OnAdClosed, EventArgs.Empty));
        }

        void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null) handler(this, args);
        }

        // Drops the subscribers and the loaded ad; StubNoFill is read from the environment again.
        public static void StubReset()
        {
            instance.OnAdLoaded = null;
            instance.OnAdFailedToLoad = null;
            instance.OnAdRewarded = null;
            instance.OnAdClosed = null;
            instance.loaded = false;
            StubNoFill = Environment.GetEnvironmentVariable("GARDEN_NOFILL") == "1";
        }
    }
}
