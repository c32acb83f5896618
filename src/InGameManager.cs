using UnityEngine;

/// <summary>
/// The battle scene's side of a match: revives, pause, its end and the way out. The fight itself is
/// not part of these scripts.
/// </summary>
public class InGameManager : SingletonMono<InGameManager>
{
	public static int sMaxReborn = 1;

	public int RebornCounter;

	/// <summary>
	/// A new battle: no revive used yet, the HUD shown.
	/// </summary>
	public void StartMatch()
	{
		RebornCounter = 0;
		SingletonMono<InGameGUI>.I.Show();
	}

	public void OnPause()
	{
		SingletonMono<InGameGUI>.I.HideAll();
	}

	public void OnResume()
	{
		SingletonMono<InGameGUI>.I.Show();
	}

	public void Reborn()
	{
		RebornCounter++;
		OnResume();
	}

	/// <summary>
	/// To the menu after GameManager.ClearToMenu, else into a new battle.
	/// </summary>
	public void ChangeScene()
	{
		if (SingletonMono<GameManager>.I.backToMenu)
		{
			SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
		}
		else
		{
			SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(() =>
			{
				ViewManager.SwitchView(ViewIndex.EmptyView);
			});
		}
	}

	/// <summary>
	/// The fight's end: records the result and shows it. A survival win counts a round, 5 bonus
	/// when perfect, and the fight goes on. An arcade win over a locked fighter unlocks it and
	/// shows UnlockFighterView in place of the result.
	/// </summary>
	public void EndMatch(bool isWin, bool isPerfectWin)
	{
		GameManager game = SingletonMono<GameManager>.I;
		string npcName = ConfigDataManager.configFighter.records[game.npc].name;
		if (game.gameMode == GameMode.ARCADE && isWin && !SingletonMono<DataManager>.I.IsUnlockCharacter(npcName))
		{
			SingletonMono<DataManager>.I.saveData.UnlockNewCharacter(npcName);
			SingletonMono<DataManager>.I.SaveGameData();
			SingletonMono<InGameGUI>.I.HideAll();
			ViewManager.SwitchView(ViewIndex.UnlockFighterView);
			return;
		}
		if (game.gameMode == GameMode.SURVIVAL && isWin)
		{
			game.round++;
			if (isPerfectWin)
			{
				game.totalBonus += 5;
			}
			return;
		}
		game.isWin = isWin;
		game.isPrefectWin = isPerfectWin;
		ViewManager.SwitchView(ViewIndex.RewardView);
	}
}
