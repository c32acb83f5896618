using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's daily missions: each one's progress today against its target.
/// </summary>
public class DailyTaskPanel : MonoBehaviour
{
	public Text LBL_TASKS;

	public void Open()
	{
		LBL_TASKS.text = string.Join("; ", ConfigDataManager.configDailyMission.records.Select(r => string.Format("{0} {1}/{2}", r.name, Progress(r), r.target)));
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// True when a mission has reached its target today.
	/// </summary>
	public bool CheckDailyTask()
	{
		return ConfigDataManager.configDailyMission.records.Exists(r => Progress(r) >= r.target);
	}

	int Progress(ConfigDailyMissionRecord record)
	{
		return SingletonMono<DataManager>.I.saveData.dailyMission[(int)record.condition];
	}
}
