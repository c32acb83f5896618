/*
 * Mode-selection screen where the player picks a game mode and cycles the difficulty, with the
 * matching config record's name, rule and reward shown and the chosen mode button highlighted.
 * Setup loads the stored difficulty, and ShowMode redraws every label from the current mode and
 * difficulty after each change. A difficulty change is written to save data at once. The mode is
 * only handed to GameManager when OnGo starts loading the arcade or versus view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectModeView : View
{
	public Text LBL_ZENI;

	public Text LBL_MODE_NAME;
	public Text LBL_REWARD;
	public Text LBL_DIFFICULT;
	public Text LBL_RULE;

	public Button[] BTN_MODES;

	/// <summary>
	/// Starts at VERSUS and Setup does not reset it, so a view that is set up again keeps the last
	/// picked mode.
	/// </summary>
	private GameMode currentGameMode = GameMode.VERSUS;
	private static Color sSelectedColor = new Color(0xf1 / 255f, 1f, 0, 1);
	private GameDifficult currentDifficult;

	public override void Setup(ViewParams viewParams)
	{
		LBL_ZENI.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
		currentDifficult = SingletonMono<DataManager>.I.saveData.gameDifficult;
		ShowMode();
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

	#region Mode
	/// <summary>
	/// Bound to the mode buttons. The int is cast straight to GameMode, so each button must pass
	/// its own enum value, which also indexes BTN_MODES.
	/// </summary>
	public void OnSelectMode (int mode)
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		currentGameMode = (GameMode) mode;
		ShowMode();
	}

	void ShowMode()
	{
		int indexMode = (int) currentGameMode;
		int indexDifficult =  (int) currentDifficult;
		// Config records are laid out four per difficulty: difficulty value 1 with mode value 2
		// reads record 6.
		int index = indexDifficult * 4 + indexMode;
		ConfigGameModeRecord record = ConfigDataManager.configGameMode.GetRecord(index);
		LBL_MODE_NAME.text = string.Format("{0}模式", record.name);
		LBL_RULE.text = record.rule;
		LBL_DIFFICULT.text = string.Format("难度: {0}", currentDifficult.ToString());
		if (currentGameMode == GameMode.SURVIVAL)
		{
			LBL_REWARD.text = "x???";
		}
		else
		{
			LBL_REWARD.text = string.Format("x {0}", record.reward);
		}
		for (int i = 0; i < BTN_MODES.Length; i++)
		{
			BTN_MODES[i].image.color = Color.white;
		}
		// BTN_MODES is indexed by the mode's enum value; every button is reset to white first.
		BTN_MODES[(int) currentGameMode].image.color = sSelectedColor;
	}

	public void OnDifficultChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		// Cycles EASY to MEDIUM to HARD and back; any other value also lands on EASY.
		if (currentDifficult == GameDifficult.EASY)
		{
			currentDifficult = GameDifficult.MEDIUM;
		}
		else if (currentDifficult == GameDifficult.MEDIUM)
		{
			currentDifficult = GameDifficult.HARD;
		}
		else
		{
			currentDifficult = GameDifficult.EASY;
		}
		SingletonMono<DataManager>.I.saveData.gameDifficult = currentDifficult;
		SingletonMono<DataManager>.I.SaveGameData();
		ShowMode();
	}
	#endregion

	#region Button handle
	public void OnGo ()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.gameMode = currentGameMode;
		SingletonMono<GameManager>.I.gameDifficult = currentDifficult;
		if (currentGameMode == GameMode.ARCADE || currentGameMode == GameMode.SURVIVAL)
		{
			SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
				ViewManager.SwitchView(ViewIndex.ArcadeView);
			});
		}
		else
		{
			SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
				ViewManager.SwitchView(ViewIndex.VersusView);
			});
		}
	}

	public void OnBack ()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate {
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
	#endregion
}
