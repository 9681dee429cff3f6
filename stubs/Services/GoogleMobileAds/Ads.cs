// Stands in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): banner, interstitial and
// rewarded video ads. No network: a load succeeds unless Application.internetReachability is
// NotReachable; a shown rewarded video plays at once (started, rewarded, closed). As in the plugin,
// the events arrive later on the main thread (the next frame), not inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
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
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    // Loads an ad of one unit: on the next frame, loaded, or failed when there is no network.
    internal static class AdLoader
    {
        public static void Load(Action loaded, Action<AdFailedToLoadEventArgs> failed)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                AdEvents.Post(() => failed(new AdFailedToLoadEventArgs()));
            }
            else
            {
                AdEvents.Post(loaded);
            }
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // position is the first commit's AdPosition (declared in src/, which this project cannot see).
        public BannerView(string adUnitId, AdSize adSize, Enum position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty), e => OnAdFailedToLoad?.Invoke(this, e));
        }

        // No screen here: showing, hiding and destroying the banner change nothing.
        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty), e => OnAdFailedToLoad?.Invoke(this, e));
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;
        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RewardBasedVideoAd();
                }
                return _instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool _loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdLoader.Load(() => { _loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }, e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        // Plays the loaded video to its end: started, rewarded, closed.
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            Reward reward = new Reward();
            AdEvents.Post(() =>
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, reward);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    // Runs the ad events on the next frame, as the plugin hands them to the main thread.
    internal class AdEvents : MonoBehaviour
    {
        private static AdEvents _runner;
        private static readonly List<Action> _queue = new List<Action>();

        public static void Post(Action action)
        {
            if (_runner == null)
            {
                GameObject runner = new GameObject("AdEvents");
                DontDestroyOnLoad(runner);
                _runner = runner.AddComponent<AdEvents>();
            }
            _queue.Add(action);
        }

        private void Update()
        {
            Action[] due = _queue.ToArray();
            _queue.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
