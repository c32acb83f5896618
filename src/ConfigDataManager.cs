/*
 * Loads the game's static tables from CSV text assets into typed records. ConfigTable reads the
 * header row as field names and, for each later row, sets each named public field by reflection,
 * parsing enums by name and other types with the invariant culture. Init fills the four static
 * tables in turn and only then calls onDone, so the tables can be read only after Init.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public enum CurrencyType
{
	ZENIE,
	DIAMOND,
	ADS
}

public class ConfigFighterRecord
{
	public string name;
	public string image;
	/// <summary>
	/// 0 is free; a negative price is sold only in the in-app store.
	/// </summary>
	public int unlock_price;
	public CurrencyType price_type;
}

public class ConfigGameModeRecord
{
	public string name;
	public string rule;
	public int reward;
}

public class ConfigBattleMapRecord
{
	public string name;
}

public class ConfigDailyMissionRecord
{
	public DailyMissionCondition condition;
	public int target;
	public string name;
}

/// <summary>
/// A static table read from Resources/Config/&lt;name&gt;.csv: a header row of field names, then one
/// record a row.
/// </summary>
public class ConfigTable<T> where T : new()
{
	public List<T> records = new List<T>();

	public ConfigTable(string name)
	{
		// The outer Trim drops a trailing newline so no empty last row is made; the Trim on each
		// line drops the carriage return of CRLF files.
		string[] lines = Resources.Load<TextAsset>("Config/" + name).text.Trim().Split('\n');
		string[] fields = lines[0].Trim().Split(',');
		for (int i = 1; i < lines.Length; i++)
		{
			// Cells are split on every comma, so a cell cannot hold one, and a row with fewer
			// cells than the header throws.
			string[] cells = lines[i].Trim().Split(',');
			T record = new T();
			for (int j = 0; j < fields.Length; j++)
			{
				FieldInfo field = typeof(T).GetField(fields[j]);
				field.SetValue(record, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, cells[j]) : Convert.ChangeType(cells[j], field.FieldType, CultureInfo.InvariantCulture));
			}
			records.Add(record);
		}
	}

	public T GetRecord(int index)
	{
		return records[index];
	}
}

public class ConfigDataManager : SingletonMono<ConfigDataManager>
{
	public static ConfigTable<ConfigFighterRecord> configFighter;
	/// <summary>
	/// Four modes a difficulty, difficulty-major: record = difficulty * 4 + mode.
	/// </summary>
	public static ConfigTable<ConfigGameModeRecord> configGameMode;
	public static ConfigTable<ConfigBattleMapRecord> configBattleMap;
	public static ConfigTable<ConfigDailyMissionRecord> configDailyMission;

	public void Init(Action onDone)
	{
		configFighter = new ConfigTable<ConfigFighterRecord>("ConfigFighter");
		configGameMode = new ConfigTable<ConfigGameModeRecord>("ConfigGameMode");
		configBattleMap = new ConfigTable<ConfigBattleMapRecord>("ConfigBattleMap");
		configDailyMission = new ConfigTable<ConfigDailyMissionRecord>("ConfigDailyMission");
		onDone();
	}
}
