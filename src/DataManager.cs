using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public enum DailyMissionCondition
{
	WIN_STAGE,
	WIN_VERSUS,
	WIN_SURVIVAL,
	ADS
}

/// <summary>
/// Holds the save and the rules that change it. The save is a JSON file in persistentDataPath.
/// </summary>
public class DataManager : SingletonMono<DataManager>
{
	const int DAILY_LOGIN_REWARD = 100;

	public SaveData saveData;
	/// <summary>
	/// True when this run made a new save.
	/// </summary>
	public bool firstLaunch;

	string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "save.json"); }
	}

	public int zeni
	{
		get { return saveData.zeni; }
	}

	public int diamond
	{
		get { return saveData.diamond; }
	}

	public bool isSoundOn
	{
		get { return saveData.isSoundOn; }
		set
		{
			saveData.isSoundOn = value;
			SaveGameData();
		}
	}

	public bool isMusicOn
	{
		get { return saveData.isMusicOn; }
		set
		{
			saveData.isMusicOn = value;
			SaveGameData();
		}
	}

	/// <summary>
	/// True until an in-app purchase is recorded.
	/// </summary>
	public bool hasFirstPurchaseBonus
	{
		get { return !saveData.iapPurchased.Values.Any(count => count > 0); }
	}

	public void Init(Action onDone)
	{
		firstLaunch = !File.Exists(SavePath);
		if (firstLaunch)
		{
			saveData = new SaveData();
			saveData.starterPackTime = DateTimeHelper.GetTimeNow();
			SaveGameData();
		}
		else
		{
			saveData = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(SavePath));
		}
		onDone();
	}

	public void SaveGameData()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveData));
	}

	/// <summary>
	/// The save is written when the game is closed.
	/// </summary>
	void OnApplicationQuit()
	{
		SaveGameData();
	}

	public void AddZeni(int amount)
	{
		saveData.zeni += amount;
		SaveGameData();
	}

	public void SpendDiamond(int amount)
	{
		saveData.diamond -= amount;
		SaveGameData();
	}

	/// <summary>
	/// Free fighters always are.
	/// </summary>
	public bool IsUnlockCharacter(string name)
	{
		return ConfigDataManager.configFighter.records.Exists(r => r.name == name && r.unlock_price == 0) || saveData.unlockedFighters.Contains(name);
	}

	/// <summary>
	/// Spends the price in its currency (nothing for ads) and unlocks the fighter.
	/// </summary>
	public void UnlockNewCharacter(CurrencyType type, int price, string name)
	{
		if (type == CurrencyType.ZENIE)
		{
			saveData.zeni -= price;
		}
		else if (type == CurrencyType.DIAMOND)
		{
			saveData.diamond -= price;
		}
		saveData.UnlockNewCharacter(name);
		SaveGameData();
	}

	/// <summary>
	/// Records the day of the month and pays the daily login reward.
	/// </summary>
	public void UpdateLoginReward(int day)
	{
		saveData.dayLogin = day;
		saveData.zeni += DAILY_LOGIN_REWARD;
		SaveGameData();
	}

	public void UpdateDailyMission(int condition, int amount)
	{
		saveData.dailyMission[condition] += amount;
		SaveGameData();
	}

	/// <summary>
	/// On a new calendar date the video count, the daily missions and the daily login start again.
	/// </summary>
	public void CheckResetNewDay()
	{
		DateTime today = DateTimeHelper.GetTimeNow().Date;
		if (saveData.lastPlayDate != today)
		{
			saveData.lastPlayDate = today;
			saveData.rewardVideoView = 0;
			saveData.dailyMission = new int[saveData.dailyMission.Length];
			saveData.dayLogin = 0;
			SaveGameData();
		}
	}

	public void UnlockAds()
	{
		saveData.isUnlockAds = true;
		SaveGameData();
	}
}
