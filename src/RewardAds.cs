/*
 * Keeps a rewarded video ad loaded and shows it on demand. Start stores the component in the
 * static instance and keeps it across scene loads. It then subscribes the handlers to the shared
 * RewardBasedVideoAd and requests the first video. Each close requests another, so ShowRewardVideo
 * succeeds only after a load has finished. A reward grants a life through GamePlayOnet.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class RewardAds : MonoBehaviour
{
    /// <summary>
    /// Set in Start and null until then, so a caller reached earlier gets a null reference.
    /// </summary>
    public static RewardAds instance=null;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Ad unit id sent with each load request in RequestRewardedVideo.
    /// </summary>
    public string rewardUnitId=string.Empty;
    public void Start()
    {
        instance = this;
        DontDestroyOnLoad(this);

        this.rewardBasedVideo = RewardBasedVideoAd.Instance;


        // Handlers are attached before RequestRewardedVideo runs, so the result of the first load
        // reaches them.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        this.RequestRewardedVideo();
    }

    /// <summary>
    /// True means a loaded video was shown; false means none was ready, and the caller chooses what
    /// to do instead.
    /// </summary>
    public bool ShowRewardVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
            return true;
        }
        return false;
    }

    private void RequestRewardedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, rewardUnitId);
    }

    private static AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddKeyword("game,water game,water")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1984, 10, 2))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // A shown video is used up, so a new one is requested to have the next one ready.
        RequestRewardedVideo();
        print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Any exception from granting the life, for example when GamePlayOnet.instance is null, is
        // caught so the ad callback returns normally.
        try
        {
            GamePlayOnet.instance.AddLifeRewardVideo();
        }
        catch (Exception)
        {

        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
        
    }

    #endregion
}
