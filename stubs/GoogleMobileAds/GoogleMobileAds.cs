// Stand-in for Google Mobile Ads (not the real thing): banner, interstitial and rewarded video that load on a later frame; nothing is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// The body is empty, so nothing is set up, unlike the real SDK, which starts its ad
        /// services here.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    internal static class AdLoad
    {
        // Finishes a load on the next frame; an empty unit id fails with a message.
        internal static void Later(string unitId, Action loaded, Action<AdFailedToLoadEventArgs> failed)
        {
            Engine.NextFrame(() =>
            {
                // Only an empty unit id fails here, always with this one message; the real SDK can
                // also fail for network or no-fill reasons and reports its own errors.
                if (string.IsNullOrEmpty(unitId))
                {
                    failed(new AdFailedToLoadEventArgs { Message = "Ad unit id is empty" });
                }
                else
                {
                    loaded();
                }
            });
        }
    }

    public class BannerView
    {
        private readonly string unitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The size and position are ignored and no banner ever appears, unlike the real SDK, which
        /// places a banner on screen.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            AdLoad.Later(unitId, () => OnAdLoaded?.Invoke(this, EventArgs.Empty), e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public void Show()
        {
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd
    {
        private readonly string unitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            AdLoad.Later(unitId, () =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Only the loaded flag is cleared; no ad opens and no event is raised, unlike the real
        /// SDK, which shows a full-screen ad.
        /// </summary>
        public void Show()
        {
            loaded = false;
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        // Host: the reward every shown video gives.
        public string RewardType = "coins";
        public double RewardAmount = 1;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        static RewardBasedVideoAd()
        {
            Engine.OnReset += () => instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdLoad.Later(adUnitId, () =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Plays the video to its end at once: opening, started, rewarded, closed.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
