using System;
using System.Collections.Generic;

/// <summary>
/// What the game keeps between runs. DataManager writes it as JSON.
/// </summary>
[Serializable]
public class SaveData
{
	public DateTime starterPackTime;
	public Dictionary<string, int> iapPurchased = new Dictionary<string, int>();
	public int dayLogin;
	public DateTime lastFreeCasino;
	public bool buffgold;
	public int rewardVideoView;
	public GameDifficult gameDifficult;
	public int lastHeroChoose;
	public int vegetaAdsWatched;
	public int ssj3AdsWatched;
	public bool isUnlockAds;
	public int zeni;
	public int diamond;
	public List<string> unlockedFighters = new List<string>();
	/// <summary>
	/// Today's progress of the daily missions, by DailyMissionCondition.
	/// </summary>
	public int[] dailyMission = new int[4];
	public DateTime lastPlayDate;
	public bool isSoundOn = true;
	public bool isMusicOn = true;

	public void UnlockNewCharacter(string name)
	{
		unlockedFighters.Add(name);
	}
}
