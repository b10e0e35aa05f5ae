using UnityEngine;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Wrapper for AdMob: an interstitial played as the video ad, and one banner.
/// </summary>
public class AdMobAD
{
    public delegate void onAdmobVideoDelegate(bool finished);
    public onAdmobVideoDelegate onAdmobAdCallback;

    // With ADMOB_TEST the test units are used, so no real ad is served while testing.
    private string _bannerID = Defines.ADMOB_TEST ? "YOUR_ADMOB_TEST_BANNER_ID" : "YOUR_ADMOB_BANNER_ID";
    private string _interstitialID = Defines.ADMOB_TEST ? "YOUR_ADMOB_TEST_INTERSTITIAL_ID" : "YOUR_ADMOB_INTERSTITIAL_ID";

    private BannerView _bannerView;
    private InterstitialAd _interstitial;

    public void Init(onAdmobVideoDelegate onAdmobAdCallback_)
    {
        onAdmobAdCallback = onAdmobAdCallback_;

        RequestInterstitial();
    }

    /// <summary>
    /// An interstitial plays only once, so a new one is loaded after each show.
    /// </summary>
    private void RequestInterstitial()
    {
        if (_interstitial != null)
        {
            _interstitial.Destroy();
        }

        _interstitial = new InterstitialAd(_interstitialID);
        _interstitial.OnAdClosed += (object sender, EventArgs args) => {
            onAdmobAdCallback(true);
            RequestInterstitial();
        };
        _interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Every outcome is reported: true once a shown ad is closed, false at once when none is
    /// loaded yet.
    /// </summary>
    public void ShowInterstitial()
    {
        if (_interstitial.IsLoaded())
        {
            Debug.Log("Show AdMob AD");
            _interstitial.Show();
        }
        else
        {
            onAdmobAdCallback(false);
            RequestInterstitial();
        }
    }

    /// <summary>
    /// The banner is made at the first call and shows once loaded; later calls show it again where
    /// it was made.
    /// </summary>
    public void ShowBanner(AdPosition position)
    {
        if (_bannerView == null)
        {
            _bannerView = new BannerView(_bannerID, AdSize.Banner, position);
            _bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        else
        {
            _bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.Hide();
        }
    }
}
