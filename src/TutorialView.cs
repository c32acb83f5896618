/*
 * Tutorial pager that shows one step object at a time, moves forward or back with wrap-around, and
 * returns to the menu through the loading screen.
 */
using UnityEngine;

public class TutorialView : View
{
	public GameObject[] tutorialStep;

	int currentStep;

	public override void Setup(ViewParams viewParams)
	{
		ShowStep();
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	#region Button Handle
	public void OnNext()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		// Past the last step it wraps to the first, and OnPre wraps from the first step to the
		// last.
		currentStep++;
		if (currentStep >= tutorialStep.Length)
		{
			currentStep = 0;
		}
		ShowStep();
	}

	public void OnPre()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		currentStep--;
		if (currentStep < 0)
		{
			currentStep = tutorialStep.Length - 1;
		}
		ShowStep();
	}

	void ShowStep()
	{
		int len = tutorialStep.Length;
		for (int i = 0; i < len; i++)
		{
			// Every step is hidden except currentStep; because currentStep starts at 0, Setup
			// shows the first step.
			tutorialStep[i].SetActive(i == currentStep);
		}
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
	#endregion
}
