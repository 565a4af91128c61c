// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api) with test ads: every load
// succeeds on the next frame; a shown rewarded video opens, starts, rewards and closes on later
// frames; an interstitial opens and closes; a banner shows and hides. Events are raised on the game
// thread through StandIn.Post. StandIn.Reset drops loaded ads and pending events.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        public AdSize(int width, int height)
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    /// <summary>Schedules ad events on later frames; a reset cancels what is pending.</summary>
    internal static class AdFrames
    {
        // Not the admob adapter's name, so a closed video counts as watched without a Rewarded check.
        internal const string AdapterClassName = "TestAdapter";

        internal static int generation;

        static AdFrames()
        {
            StandIn.OnReset += () => generation++;
        }

        /// <summary>Runs the steps one per frame, in order, unless a reset comes in between.</summary>
        internal static void Chain(params Action[] steps)
        {
            Next(generation, steps, 0);
        }

        private static void Next(int sentIn, Action[] steps, int step)
        {
            if (step >= steps.Length)
            {
                return;
            }
            StandIn.Post(() =>
            {
                if (sentIn != generation)
                {
                    return;
                }
                steps[step]();
                Next(sentIn, steps, step + 1);
            });
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private bool loaded;
        private bool showing;

        static RewardBasedVideoAd()
        {
            StandIn.OnReset += () => instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdFrames.Chain(() =>
            {
                loaded = true;
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded || showing)
            {
                return;
            }
            loaded = false;
            showing = true;
            AdFrames.Chain(
                () =>
                {
                    Raise(OnAdOpening, EventArgs.Empty);
                    Raise(OnAdStarted, EventArgs.Empty);
                },
                () => Raise(OnAdRewarded, new Reward { Type = "coins", Amount = 1 }),
                () =>
                {
                    showing = false;
                    Raise(OnAdClosed, EventArgs.Empty);
                });
        }

        public string MediationAdapterClassName()
        {
            return AdFrames.AdapterClassName;
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public class InterstitialAd
    {
        private bool loaded;
        private bool showing;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            AdFrames.Chain(() =>
            {
                loaded = true;
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!IsLoaded() || showing)
            {
                return;
            }
            loaded = false;
            showing = true;
            AdFrames.Chain(
                () => Raise(OnAdOpening, EventArgs.Empty),
                () =>
                {
                    showing = false;
                    Raise(OnAdClosed, EventArgs.Empty);
                });
        }

        public string MediationAdapterClassName()
        {
            return AdFrames.AdapterClassName;
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public class BannerView
    {
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            AdFrames.Chain(() =>
            {
                if (destroyed)
                {
                    return;
                }
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
            destroyed = true;
        }

        public string MediationAdapterClassName()
        {
            return AdFrames.AdapterClassName;
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null && !destroyed)
            {
                handler(this, args);
            }
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public class AppLovin
    {
        public static void Initialize()
        {
        }
    }
}
