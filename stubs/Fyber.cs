// Stand-in for the Fyber ads SDK (FyberPlugin), an ad service that can't be had here: only the called
// members. Once started, a request finds an ad at once, and every ad is watched to its end.
using System;

namespace FyberPlugin
{
	public enum AdFormat
	{
		REWARDED_VIDEO,
		INTERSTITIAL
	}

	public enum AdStatus
	{
		OK,
		ERROR
	}

	public class Settings
	{
	}

	public class RequestError
	{
	}

	public class Fyber
	{
		internal static bool started;

		public static Fyber With(string appId) => new Fyber();

		public Fyber WithSecurityToken(string securityToken) => this;

		public Settings Start()
		{
			started = true;
			return new Settings();
		}

		internal static void Request(AdFormat format)
		{
			if (started) FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = format });
			else FyberCallback.RequestFail?.Invoke(new RequestError());
		}
	}

	public class Ad
	{
		public AdFormat AdFormat { get; internal set; }

		public void Start()
		{
			FyberCallback.AdStarted?.Invoke(this);
			FyberCallback.AdFinished?.Invoke(new AdResult { Status = AdStatus.OK, AdFormat = AdFormat, Message = "CLOSE_FINISHED" });
		}
	}

	public class AdResult
	{
		public AdStatus Status;
		public AdFormat AdFormat;
		public string Message;
	}

	public static class FyberCallback
	{
		public static Action<Ad> AdAvailable;
		public static Action<AdFormat> AdNotAvailable;
		public static Action<RequestError> RequestFail;
		public static Action<string> NativeError;
		public static Action<Ad> AdStarted;
		public static Action<AdResult> AdFinished;
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create() => new RewardedVideoRequester();

		public void Request() => Fyber.Request(AdFormat.REWARDED_VIDEO);
	}

	public class InterstitialRequester
	{
		public static InterstitialRequester Create() => new InterstitialRequester();

		public void Request() => Fyber.Request(AdFormat.INTERSTITIAL);
	}
}
