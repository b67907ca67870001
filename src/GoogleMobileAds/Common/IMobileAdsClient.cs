namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        /// Initializes the Google Mobile Ads SDK.
        void Initialize(string appId);

        /// Sets the volume of the app.
        void SetApplicationVolume(float volume);

        /// Sets whether the app is muted.
        void SetApplicationMuted(bool muted);
    }
}
