/*
 * Loads the daily quest table from a JSON text asset in Resources into listDailyQuest when Start
 * runs. DailyQuestManager indexes this list by quest id minus one.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadDataJson : MonoBehaviour
{
	public static LoadDataJson instance;

	public List<DailyQuest> listDailyQuest;

	private void Awake()
	{
		instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		LoadDataDailyQuest();
	}

	public static JsonData loadData(string fileName)
	{
		TextAsset textAsset = (TextAsset)Resources.Load(fileName);
		// Returns null when the resource is missing.
		if (textAsset != null)
		{
			return JsonMapper.ToObject(textAsset.text);
		}
		return null;
	}

	private void LoadDataDailyQuest()
	{
		listDailyQuest = new List<DailyQuest>();
		// Any failure is logged and leaves only the entries parsed before it; a missing asset
		// makes jsonData null, so the list stays empty.
		try
		{
			JsonData jsonData = loadData("01 QuarelixJson/" + "DailyQuest");
			for (int i = 0; i < jsonData.Count; i++)
			{
				DailyQuest dailyQuest = new DailyQuest();
				// Each field is read as text and parsed, so an entry whose numeric field is not an
				// integer stops the load.
				dailyQuest.id = int.Parse(jsonData[i]["id"].ToString());
				dailyQuest.name = jsonData[i]["name"].ToString();
				dailyQuest.reward = int.Parse(jsonData[i]["reward"].ToString());
				dailyQuest.require = int.Parse(jsonData[i]["require"].ToString());
				dailyQuest.go = int.Parse(jsonData[i]["go"].ToString());
				listDailyQuest.Add(dailyQuest);
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
		}
	}
}
