// Stands in for the Google Mobile Ads (AdMob) Unity plugin: the banner and interstitial members the game's AdMob
// wrapper calls. An ad is loaded as soon as it is asked for, and a shown interstitial is closed at once.
// Host side: InterstitialAd.NoFill (default false) makes the network have no interstitial to serve.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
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

    public class BannerView
    {
        private readonly string _adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Show();
        }

        public void Show()
        {
            Debug.Log("AdMob banner shown: " + _adUnitId);
        }

        public void Hide()
        {
            Debug.Log("AdMob banner hidden: " + _adUnitId);
        }
    }

    public class InterstitialAd
    {
        private bool _isLoaded;

        public static bool NoFill;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            _isLoaded = true;
        }

        public bool IsLoaded()
        {
            return _isLoaded && !NoFill;
        }

        public void Show()
        {
            _isLoaded = false;
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            _isLoaded = false;
        }
    }
}
