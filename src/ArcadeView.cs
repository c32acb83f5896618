/*
 * Sets up an arcade match: Setup writes both fighter indexes and stage 0 into GameManager and
 * loads their intro portraits, PreWalkIn shows the arcade background, and WalkedIn starts the
 * music and lowers the curtain. Play hands over to GameManager; Back switches to mode selection
 * behind the curtain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arcade and survival setup: the last fighter P1 chose against the first fighter still locked,
/// or, once every fighter is unlocked, the one after P1's.
/// </summary>
public class ArcadeView : View
{
	public Image P1Image;
	public Image P2Image;

	#region Override
	public override void Setup(ViewParams viewParams)
	{
		List<ConfigFighterRecord> fighterDataList = ConfigDataManager.configFighter.records;
		int player = SingletonMono<DataManager>.I.saveData.lastHeroChoose;
		// FindIndex gives -1 when every fighter counts as unlocked, which is what the branch below
		// tests.
		int npc = fighterDataList.FindIndex(r => !SingletonMono<DataManager>.I.IsUnlockCharacter(r.name));
		if (npc < 0)
		{
			// Wraps past the end: with 5 fighters and P1 at index 4, the opponent is index 0.
			npc = (player + 1) % fighterDataList.Count;
		}
		SingletonMono<GameManager>.I.player = player;
		SingletonMono<GameManager>.I.npc = npc;
		SingletonMono<GameManager>.I.map = 0;
		P1Image.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterDataList[player].image));
		P2Image.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", fighterDataList[npc].image));
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}
	#endregion

	#region Button handle
	public void OnPlay()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.OnPlay();
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		// The switch runs in the curtain's callback, after its short wait.
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.SwitchView(ViewIndex.SelectModeView);
		});
	}
	#endregion
}
