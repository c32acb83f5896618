/*
 * Settings screen that shows ON or OFF for sound and music, flips the matching DataManager flags
 * when their buttons are pressed, and leaves for the credits or menu view through the loading
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : View
{
	public Text LBL_SOUND;
	public Text LBL_MUSIC;

	public override void Setup(ViewParams viewParams)
	{
		if (SingletonMono<DataManager>.I.isSoundOn)
		{
			LBL_SOUND.text = "ON";
		}
		else
		{
			LBL_SOUND.text = "OFF";
		}
		if (SingletonMono<DataManager>.I.isMusicOn)
		{
			LBL_MUSIC.text = "ON";
		}
		else
		{
			LBL_MUSIC.text = "OFF";
		}
	}

	public override void WalkedIn()
	{
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	#region Button Handle
	public void OnSoundChange()
	{
		// The flag flips before the click is played, so the click is issued under the new sound
		// setting.
		SingletonMono<DataManager>.I.isSoundOn = !SingletonMono<DataManager>.I.isSoundOn;
		if (SingletonMono<DataManager>.I.isSoundOn)
		{
			LBL_SOUND.text = "ON";
		}
		else
		{
			LBL_SOUND.text = "OFF";
		}
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnMusicChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		// Here the click comes before the flip, so it is issued under the old setting; neither
		// toggle is followed by a save call.
		SingletonMono<DataManager>.I.isMusicOn = !SingletonMono<DataManager>.I.isMusicOn;
		if (SingletonMono<DataManager>.I.isMusicOn)
		{
			LBL_MUSIC.text = "ON";
		}
		else
		{
			LBL_MUSIC.text = "OFF";
		}

	}

	public void OnCredit()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.SwitchView(ViewIndex.CreditView);
		});
	}

	public void OnClose()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
	#endregion
}
