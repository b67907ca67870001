// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): requests, the rewarded video, the banner
// and the interstitial, with only the members the game's scripts call. No ad network is reached
// and nothing is paid for: each ad logs what it does through Debug.Log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public readonly List<string> TestDevices = new List<string>();
        public readonly List<string> Keywords = new List<string>();
        public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
        public Gender Gender;
        public DateTime? Birthday;
        public bool? TagForChildDirectedTreatment;

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
            public Builder SetGender(Gender gender) { request.Gender = gender; return this; }
            public Builder SetBirthday(DateTime birthday) { request.Birthday = birthday; return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { request.TagForChildDirectedTreatment = tag; return this; }
            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public AdRequest Build() { return request; }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// Host only: a new world starts with a new video ad and no handlers.
        public static void Reset() { Instance = new RewardBasedVideoAd(); }

        /// <summary>
        /// Unlike the real SDK, which loads over the network and raises OnAdLoaded or
        /// OnAdFailedToLoad later, this stub decides at once. A null or empty unit id fails and any
        /// other id loads, and the handler runs inside this call.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                loaded = false;
                Debug.Log("ads: reward video failed to load");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            Debug.Log("ads: reward video loaded (" + adUnitId + ")");
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        /// Plays the loaded video to its end; it is used up before it closes.
        public void Show()
        {
            if (!loaded) return;
            Debug.Log("ads: reward video shown");
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Debug.Log("ads: banner created (" + adUnitId + ", " + position + ")");
        }

        public void LoadAd(AdRequest request) { Debug.Log("ads: banner loaded (" + adUnitId + ")"); }
        public void Show() { Debug.Log("ads: banner shown"); }
        public void Hide() { Debug.Log("ads: banner hidden"); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>
        /// Unlike the real SDK, the interstitial counts as loaded as soon as it is requested, so
        /// IsLoaded is true right after LoadAd.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("ads: interstitial requested (" + adUnitId + ")");
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("ads: interstitial shown");
        }
    }
}
