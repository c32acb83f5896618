using UnityEngine;

public class TrackingManager : SingletonMono<TrackingManager>
{
	/// <summary>
	/// Logs the event; no analytics service is here.
	/// </summary>
	public void TrackEvent(string eventName, string paramName, string paramValue)
	{
		Debug.Log(string.Format("Track {0} {1}={2}", eventName, paramName, paramValue));
	}
}
