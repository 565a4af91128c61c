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
        public string Message { get; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        /// <summary>
        /// Width and height are dropped in this stub, unlike the plugin's AdSize, which keeps them
        /// as Width and Height.
        /// </summary>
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

    /// <summary>Load and show state of a full-screen ad: a load completes on the next frame; Show runs
    /// the steps on later frames, then closes.</summary>
    internal sealed class FullScreenAd
    {
        internal bool loaded;
        private bool showing;

        internal void Load(Action raiseLoaded)
        {
            AdFrames.Chain(() =>
            {
                loaded = true;
                raiseLoaded();
            });
        }

        internal void Show(Action raiseClosed, params Action[] steps)
        {
            if (!loaded || showing)
            {
                return;
            }
            loaded = false;
            showing = true;
            Array.Resize(ref steps, steps.Length + 1);
            steps[steps.Length - 1] = () =>
            {
                showing = false;
                raiseClosed();
            };
            AdFrames.Chain(steps);
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private readonly FullScreenAd ad = new FullScreenAd();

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
            // The request and ad unit id are ignored here; the plugin sends them to load an ad for
            // that unit.
            ad.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded()
        {
            return ad.loaded;
        }

        public void Show()
        {
            // The reward is always 1 of type "coins" in this stub; the plugin passes the type and
            // amount set for the ad unit.
            ad.Show(
                () => OnAdClosed?.Invoke(this, EventArgs.Empty),
                () =>
                {
                    OnAdOpening?.Invoke(this, EventArgs.Empty);
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                },
                () => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 }));
        }

        public string MediationAdapterClassName()
        {
            // A fixed name, loaded or not; the plugin reports the class of the mediation adapter
            // that served the ad.
            return AdFrames.AdapterClassName;
        }
    }

    public class InterstitialAd
    {
        private readonly FullScreenAd ad = new FullScreenAd();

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
            ad.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded()
        {
            return ad.loaded;
        }

        public void Show()
        {
            ad.Show(
                () => OnAdClosed?.Invoke(this, EventArgs.Empty),
                () => OnAdOpening?.Invoke(this, EventArgs.Empty));
        }

        public string MediationAdapterClassName()
        {
            return AdFrames.AdapterClassName;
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
            AdFrames.Chain(() =>
            {
                if (!destroyed)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Does nothing in this stub; the plugin hides the banner from the screen.
        /// </summary>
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
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public class AppLovin
    {
        /// <summary>
        /// Empty in this stub; the plugin starts the AppLovin SDK for mediation.
        /// </summary>
        public static void Initialize()
        {
        }
    }
}
