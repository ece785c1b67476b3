/*
 * Loads the weekly quest table from a JSON text asset under Resources into listWeekyQuest during
 * Start. The list is reached through the static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using LitJson;

public class WeekyQuestManager : MonoBehaviour
{
    public static WeekyQuestManager instance;
    public List<WeekyQuest> listWeekyQuest;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadDataWeekyQuest();
    }

    public static JsonData loadData(string fileName)
    {
        // Returns null when no asset exists at that Resources path.
        TextAsset data = (TextAsset)Resources.Load(fileName);
        if (data != null)
        {
            return JsonMapper.ToObject(data.text);
        }
        return null;
    }

    private void LoadDataWeekyQuest()
    {
        listWeekyQuest = new List<WeekyQuest>();
        try
        {
            var questTable = loadData("01 QuarelixJson/WeekyQuest");
            for (int i = 0; i < questTable.Count; i++)
            {

                WeekyQuest weekyQuest = new WeekyQuest();
                weekyQuest.questID = int.Parse(questTable[i]["questID"].ToString());
                weekyQuest.questName = questTable[i]["questName"].ToString();
                weekyQuest.target = int.Parse(questTable[i]["target"].ToString());
                weekyQuest.reward1 = int.Parse(questTable[i]["reward1"].ToString());
                weekyQuest.reward2 = int.Parse(questTable[i]["reward2"].ToString());

                listWeekyQuest.Add(weekyQuest);

            }
        }
        catch (System.Exception e)
        {

            Debug.Log(e.ToString());
        }
    }
}
