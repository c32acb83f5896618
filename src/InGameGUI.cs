/*
 * Shows and hides the battle HUD object; its pause switches the screen to PauseView.
 */
using UnityEngine;

/// <summary>
/// The battle HUD.
/// </summary>
public class InGameGUI : SingletonMono<InGameGUI>
{
	public GameObject OBJ_HUD;

	public void Show()
	{
		OBJ_HUD.SetActive(true);
	}

	public void HideAll()
	{
		OBJ_HUD.SetActive(false);
	}

	public void OnPause()
	{
		ViewManager.SwitchView(ViewIndex.PauseView);
	}
}
