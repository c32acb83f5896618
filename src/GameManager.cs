using UnityEngine;

public enum GameMode
{
	ARCADE,
	VERSUS,
	SURVIVAL,
	STORY
}

public enum GameDifficult
{
	EASY,
	MEDIUM,
	HARD
}

/// <summary>
/// The match being set up or played: mode, difficulty, fighters, stage, and how it ended.
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
	public GameMode gameMode;
	public GameDifficult gameDifficult;
	public int player;
	public int npc;
	public int map;

	public bool isWin;
	public bool isPrefectWin;
	/// <summary>
	/// Bonus earned over a survival run, 5 for each perfect round.
	/// </summary>
	public float totalBonus;
	/// <summary>
	/// Rounds won in a survival run.
	/// </summary>
	public int round;
	/// <summary>
	/// True once the match is over: the next InGameManager.ChangeScene goes to the menu.
	/// </summary>
	public bool backToMenu;

	public void Init(System.Action onDone)
	{
		onDone();
	}

	public void OnPlay()
	{
		ViewManager.SwitchView(ViewIndex.PrepareFightView);
	}

	/// <summary>
	/// The mode record's reward; in survival, times the rounds won.
	/// </summary>
	public int GetZenieReward()
	{
		int reward = ConfigDataManager.configGameMode.GetRecord((int)gameDifficult * 4 + (int)gameMode).reward;
		if (gameMode == GameMode.SURVIVAL)
		{
			reward *= round;
		}
		return reward;
	}

	public void ClearToMenu()
	{
		ResetNewMatch();
		backToMenu = true;
	}

	/// <summary>
	/// The same fighters and stage again.
	/// </summary>
	public void ResetVernusMatch()
	{
		backToMenu = false;
	}

	/// <summary>
	/// The mode's run again, from no rounds and no bonus.
	/// </summary>
	public void ResetNewMatch()
	{
		backToMenu = false;
		round = 0;
		totalBonus = 0;
	}
}
