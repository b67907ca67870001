using System;

namespace GoogleMobileAds.Common
{
    // The base client interface for AdLoaders.
    public interface IAdLoaderClient
    {
        // Loads an ad with the given ad request.
        void LoadAd(GoogleMobileAds.Api.AdRequest request);

        // An event that is fired when the AdLoader has failed to receive an ad.
        event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>
            OnAdFailedToLoad;

        // An event that is fired when a custom native template ad is received.
        event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;
    }
}
