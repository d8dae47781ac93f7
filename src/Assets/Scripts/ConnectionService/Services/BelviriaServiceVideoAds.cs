/*
 * Wraps Unity Ads. Init initializes once with gameID and testMode. PlayVideo shows a placement
 * only when it is ready, and stores the caller's callback and reward flag for HandleShowResult.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

// Video ads through Unity Ads
public class BelviriaServiceVideoAds : MonoBehaviour {

	public static BelviriaServiceVideoAds core;

	// ********** adjust with your Unity Ads Game ID
	public string gameID = "YOUR_UNITY_ADS_GAME_ID";
	public bool testMode = false;

	private Action<int> videoCallback;
	private bool rewardedVideo;

	void Awake()
	{
		core = this;
	}

	public void Init()
	{
		if(!Advertisement.isInitialized)
		{
			Advertisement.Initialize(gameID, testMode);
		}
	}

	public bool IsVideoAvailable(string placement)
	{
		return Advertisement.IsReady(placement);
	}

	// rewarded video gives coins to the callback when it is watched to the end
	public void PlayVideo(bool rewarded, Action<int> callback, string placement)
	{
		if(string.IsNullOrEmpty(placement))
		{
			// An empty placement falls back to "rewardedVideo" or "video", chosen by the reward
			// flag.
			placement = rewarded ? "rewardedVideo" : "video";
		}

		if(!Advertisement.IsReady(placement))
		{
			if(BelviriaGameData.showLogs)
				Debug.Log("Video Ads not ready : " + placement);
			return;
		}

		videoCallback = callback;
		rewardedVideo = rewarded;

		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(placement, options);
	}

	private void HandleShowResult(ShowResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Video Ads Result : " + result);

		// The callback is taken and cleared before use, so each show result calls it at most once.
		// Only a finished video calls it, passing the coin bonus when rewarded and 0 otherwise.
		Action<int> callback = videoCallback;
		videoCallback = null;

		if(result == ShowResult.Finished && callback != null)
		{
			callback(rewardedVideo ? BelviriaGameData.WATCH_ADS_COIN_BONUS : 0);
		}
	}
}
