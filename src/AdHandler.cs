using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdHandler : MonoBehaviour {

	public static AdHandler ah;

	private RewardBasedVideoAd rewardBasedVideo;
	private bool rewardBasedEventHandlersSet;

    private string adUnitIdReward;

	private E_Equipment rewardToGet;

	// Use this for initialization
	private void Awake () {
		if (ah == null) {
			DontDestroyOnLoad (this.gameObject);
			ah = this;
		} else if (ah != this) {
			Destroy (this.gameObject);
		}
		
	}

    void Start()
    {
        #if UNITY_ANDROID

        string appId = "YOUR_ADMOB_APP_ID";
        adUnitIdReward = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        #else
            string appId = "unexpected_platform";
        #endif

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        SetEventHandlers();
        LoadRewardedVid ();
    }

    private void SetEventHandlers()
    {
        if (!rewardBasedEventHandlersSet)
        {

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += this.HandleOnCloseVideo;
            rewardBasedEventHandlersSet = true;

        }
    }

    public void LoadRewardedVid()
    {

        if (!rewardBasedVideo.IsLoaded())
        {
            AdRequest request = new AdRequest.Builder().Build ();
            // Load the rewarded video ad with the request.
            this.rewardBasedVideo.LoadAd(request, this.adUnitIdReward);
        }
    }

    public bool IsAdLoaded(){
		rewardToGet = E_Equipment.None;
        if (!rewardBasedVideo.IsLoaded())
        {
			Debug.Log("Video not loaded");
            LoadRewardedVid();
            return false;
        }

        return rewardBasedVideo.IsLoaded();
    }

	public void ShowAd(E_Equipment itemToGet){
		rewardToGet = itemToGet;
	   if (rewardBasedVideo.IsLoaded()) {
           rewardBasedVideo.Show();
	   }
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args){
		RewardGenerator.ActuallyGetRewards(rewardToGet);
		PlayerPreferences.pp.SaveData();
	}

	public void HandleOnCloseVideo(object sender, EventArgs args)
    {
        LoadRewardedVid();

		GameUIManager.Instance.HideAdFlag();
    }

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args){
	}
	public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args){
	}
}
