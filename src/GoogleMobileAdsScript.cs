using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The game's ad calls: one banner at the bottom of the screen, created by the start loading
/// screen, and one interstitial, requested by the in-game loading screen and shown when its bar
/// fills. Show and hide calls before the ad exists do nothing.
/// </summary>
public class GoogleMobileAdsScript
{
    public static string bannerUnitId = "banner-unit";
    public static string interstitialUnitId = "interstitial-unit";
    private static BannerView bannerView;
    private static InterstitialAd interstitial;

    public static void CreateBanner()
    {
        bannerView = new BannerView(bannerUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public static void ShowBanner()
    {
        if (bannerView != null)
            bannerView.Show();
    }

    public static void HideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }

    public static void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public static void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
            interstitial.Show();
    }
}
