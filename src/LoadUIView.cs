/*
 * Raises the loading curtain, runs the callback after 0.3 seconds of scaled game time, and lowers
 * the curtain again in EndLoadView, which View.WalkedIn calls.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The loading curtain shown between two views.
/// </summary>
public class LoadUIView : MonoBehaviour
{
	public void StartoadView(System.Action onLoaded)
	{
		gameObject.SetActive(true);
		StartCoroutine(CRLoad(onLoaded));
	}

	IEnumerator CRLoad(System.Action onLoaded)
	{
		yield return new WaitForSeconds(0.3f);
		onLoaded();
	}

	public void EndLoadView(System.Action onDone)
	{
		gameObject.SetActive(false);
		if (onDone != null)
		{
			onDone();
		}
	}
}
