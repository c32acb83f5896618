/*
 * Forwards the game's ad calls to the AdsFyber singleton and relays its rewarded-video
 * availability to listeners that register here. Start runs Init with OnAdsAvalable as the
 * callback. OnEnable and OnDisable attach and detach the SDK handlers.
 */
using UnityEngine;

public class AdsManager : SingletonMono<AdsManager>
{
	/// <summary>
	/// UserCancel is also reported when no video was ready to play.
	/// </summary>
	public enum AdsVideoEndError
	{
		UserCancel,
		None
	};

	public bool AutoRequestVideo = true;

	void Start()
	{
		Singleton<AdsFyber>.I.Init(OnAdsAvalable);
	}
	void OnEnable()
	{
		Singleton<AdsFyber>.I.OnEnable();
	}
	void OnDisable()
	{
		Singleton<AdsFyber>.I.OnDisable();
	}

	event System.Action<bool> OnAdsVideoAvaiable;

	public void RequestVideo()
	{
		Singleton<AdsFyber>.I.RequestVideo();
	}

	public bool ShowVideo(System.Action<AdsVideoEndError> callback)
	{
		return Singleton<AdsFyber>.I.PlayRewardVideo(callback);
	}

	void OnAdsAvalable(bool result)
	{
		if (OnAdsVideoAvaiable != null)
		{
			OnAdsVideoAvaiable(result);
		}
	}

	/// <summary>
	/// Registering also asks for a video, so a new listener may soon hear the state. The request is
	/// skipped if one is already in flight or a video is held.
	/// </summary>
	public void RegisterAdsAvailableCallback(System.Action<bool> callback)
	{
		OnAdsVideoAvaiable += callback;
		RequestVideo();
	}

	public void UnRegisterAdsAvailableCallback(System.Action<bool> callback)
	{
		OnAdsVideoAvaiable -= callback;
	}

	public bool IsVideoAvaiable()
	{
		return Singleton<AdsFyber>.I.IsVideoAvaiable();
	}

	public bool IsInterstitialAvaiable()
	{
		return Singleton<AdsFyber>.I.IsInterstitialAvaiable();
	}

	public bool ShowInterstitial()
	{
		return Singleton<AdsFyber>.I.ShowInterstitial();
	}
}
