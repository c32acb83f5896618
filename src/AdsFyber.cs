/*
 * Wraps the Fyber SDK so that one rewarded video and one interstitial can be held ready and
 * played. Init stores an availability callback and starts the SDK. If AutoRequestAds is set, Init
 * also runs two polling coroutines on the AdsManager object. OnEnable and OnDisable attach and
 * detach the SDK handlers that fill and clear mVideoAd and mInterstitial. Both formats share the
 * mOnRequestAds flag, so only one request of either kind is in flight at a time. PlayRewardVideo
 * keeps the caller's callback until the video finishes, and no new video is requested while that
 * callback is held.
 */
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using UnityEngine;

public class AdsFyber : Singleton<AdsFyber>
{
	private bool mOnRequestAds;

	public bool AutoRequestAds = true;

	/// <summary>
	/// Each call adds the callback again and starts another pair of polling loops, so it is meant
	/// to run once.
	/// </summary>
	public void Init(System.Action<bool> rewardVideoAvailableCallback)
	{
		string appId = "YOUR_FYBER_APP_ID";
		string securityToken = "YOUR_FYBER_SECURITY_TOKEN";

		// With an empty id, Init returns before it stores the callback, starts the SDK or starts
		// the loops.
		if (appId == string.Empty)
		{
			return;
		}

		RewardVideoAvailableCallback += rewardVideoAvailableCallback;

		FyberPlugin.Fyber.With(appId).WithSecurityToken(securityToken).Start();

		if (AutoRequestAds)
		{
			// The coroutines run on the AdsManager MonoBehaviour because this class is a plain
			// singleton with no component of its own. They stop if that GameObject is deactivated
			// or destroyed.
			SingletonMono<AdsManager>.I.StartCoroutine(CRAutoRequestVideo());
			SingletonMono<AdsManager>.I.StartCoroutine(CRAutoRequestInterstitial());
		}
	}

	// Register listener methods in OnEnable and deregister listeners in OnDisable.
	public void OnEnable()
	{
		// AdsManager calls this from its own OnEnable, which Unity runs before its Start, so the
		// handlers are in place before Init starts the SDK.
		FyberPlugin.FyberCallback.AdAvailable += OnAdAvailable;
		FyberPlugin.FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberPlugin.FyberCallback.RequestFail += OnRequestFail;
		FyberPlugin.FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberPlugin.FyberCallback.AdStarted += OnAdStarted;
		FyberPlugin.FyberCallback.AdFinished += OnAdFinished;
	}

	public void OnDisable()
	{
		FyberPlugin.FyberCallback.AdAvailable -= OnAdAvailable;
		FyberPlugin.FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberPlugin.FyberCallback.RequestFail -= OnRequestFail;
		FyberPlugin.FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberPlugin.FyberCallback.AdStarted -= OnAdStarted;
		FyberPlugin.FyberCallback.AdFinished -= OnAdFinished;
	}

	// Handler for the native exceptions event
	private void OnNativeExceptionReceivedFromSDK(string _error)
	{
	}

	/// <summary>
	/// Stores the ad by its format, clears the in-flight flag and reports whether a video is held.
	/// An interstitial arriving therefore still reports the current video state.
	/// </summary>
	private void OnAdAvailable(FyberPlugin.Ad _ad)
	{
		switch (_ad.AdFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			mVideoAd = _ad;
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			mInterstitial = _ad;
			break;
		default:
			break;
		}
		mOnRequestAds = false;
		RewardVideoAvailableCallback(mVideoAd != null);
	}

	private void OnAdNotAvailable(FyberPlugin.AdFormat _adFormat)
	{
		switch (_adFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			mVideoAd = null;
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			mInterstitial = null;
			break;
		default:
			break;
		}
		mOnRequestAds = false;
		RewardVideoAvailableCallback(mVideoAd != null);
	}

	/// <summary>
	/// A failed request only clears the flag, so the polling loops try again on their next pass.
	/// </summary>
	private void OnRequestFail(RequestError _error)
	{
		mOnRequestAds = false;
	}

	/// <summary>
	/// Dropping the video as it starts keeps IsVideoAvaiable false during playback. Because
	/// OnAdsVideoEnd is still set, new video requests stay blocked until it finishes.
	/// </summary>
	private void OnAdStarted(FyberPlugin.Ad ad)
	{
		switch (ad.AdFormat)
		{
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			mVideoAd = null;
			break;
		}
	}

	private void OnAdFinished(FyberPlugin.AdResult result)
	{
		// UserCancel stays unless the status is OK and the message is "CLOSE_FINISHED". For
		// example, an OK status with any other message still reports UserCancel.
		AdsManager.AdsVideoEndError error = AdsManager.AdsVideoEndError.UserCancel;
		if (result.Status == FyberPlugin.AdStatus.OK || result.AdFormat == FyberPlugin.AdFormat.REWARDED_VIDEO)
		{
			switch (result.AdFormat)
			{
			case FyberPlugin.AdFormat.REWARDED_VIDEO:
				{
					if (result.Status == FyberPlugin.AdStatus.OK && result.Message == "CLOSE_FINISHED")
					{
						error = AdsManager.AdsVideoEndError.None;
					}
					if (OnAdsVideoEnd != null)
					{
						OnAdsVideoEnd(error);
						// The callback is cleared before RequestRewardedVideo because
						// CanRequestRewardVideo refuses while OnAdsVideoEnd is set.
						OnAdsVideoEnd = null;
					}

					RequestRewardedVideo();
				}
				break;
			case FyberPlugin.AdFormat.INTERSTITIAL:
				break;
			default:
				break;
			}
		}
	}

	private void RequestRewardedVideo()
	{
		if (!CanRequestRewardVideo())
		{
			return;
		}
		// The flag is set before the request so the other loop and repeated calls skip while the
		// SDK answers. Only OnAdAvailable, OnAdNotAvailable and OnRequestFail clear it.
		mOnRequestAds = true;
		FyberPlugin.RewardedVideoRequester.Create().Request();
	}

	private bool CanRequestRewardVideo()
	{
		// A request is allowed only when the device is online, nothing is in flight, no video is
		// held and no played video is still waiting for its end callback.
		return Application.internetReachability != NetworkReachability.NotReachable && !mOnRequestAds && mVideoAd == null && OnAdsVideoEnd == null;
	}

	private IEnumerator CRAutoRequestVideo()
	{
		// Waits 10 s first, then 20 s after each request and 45 s whenever a request isn't
		// allowed. Real-time waits keep running when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(10);
		while (true)
		{
			if (!CanRequestRewardVideo())
			{
				yield return new WaitForSecondsRealtime(45);
				continue;
			}
			RequestRewardedVideo();
			yield return new WaitForSecondsRealtime(20);
		}
	}

	/// <summary>
	/// Holds the end callback of the video being played. While it is set, no new video is
	/// requested.
	/// </summary>
	System.Action<AdsManager.AdsVideoEndError> OnAdsVideoEnd;

	/// <summary>
	/// Returns true after starting a held video, keeping the callback for OnAdFinished. Otherwise
	/// it asks for a video, calls the callback at once with UserCancel and returns false.
	/// </summary>
	public bool PlayRewardVideo(System.Action<AdsManager.AdsVideoEndError> callback)
	{
		if (mVideoAd != null)
		{
			OnAdsVideoEnd = callback;
			mVideoAd.Start();
			return true;
		}

		RequestVideo();

		if (callback != null)
		{
			callback(AdsManager.AdsVideoEndError.UserCancel);
		}
		return false;
	}

	public bool IsVideoAvaiable()
	{
		return mVideoAd != null;
	}

	public void RequestVideo()
	{
		RequestRewardedVideo();
	}

	//! INTERSTITIALS
	private bool CanRequestInterstitial()
	{
		return Application.internetReachability != NetworkReachability.NotReachable && !mOnRequestAds && mInterstitial == null;
	}

	private void RequestInterstitial()
	{
		if (!CanRequestInterstitial())
		{
			return;
		}
		mOnRequestAds = true;
		FyberPlugin.InterstitialRequester.Create().Request();
	}


	private IEnumerator CRAutoRequestInterstitial()
	{
		yield return new WaitForSecondsRealtime(10);
		while (true)
		{
			if (!CanRequestInterstitial())
			{
				yield return new WaitForSecondsRealtime(45);
				continue;
			}
			RequestInterstitial();
			yield return new WaitForSecondsRealtime(20);
		}
	}

	public bool IsInterstitialAvaiable()
	{
		return mInterstitial != null;
	}

	/// <summary>
	/// The reference is cleared right after Start, so the interstitial loop may request the next ad
	/// while this one is showing.
	/// </summary>
	public bool ShowInterstitial()
	{
		if (mInterstitial != null)
		{
			mInterstitial.Start();
			mInterstitial = null;
			return true;
		}

		return false;
	}

	private FyberPlugin.Ad mVideoAd;
	private FyberPlugin.Ad mInterstitial;
	/// <summary>
	/// Set in Init and called after every availability event.
	/// </summary>
	private System.Action<bool> RewardVideoAvailableCallback;
}
