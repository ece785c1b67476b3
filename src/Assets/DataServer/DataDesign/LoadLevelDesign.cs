/*
 * Builds a list of per-level LevelDesign records, each with its WaveLevel list, from a JSON text
 * asset in Resources. It exposes the list through a static instance that survives scene loads.
 * Awake registers the instance before Start parses the file, so other scripts should read
 * listLevel only after this object's Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadLevelDesign : MonoBehaviour
{
	public static LoadLevelDesign instance;
    public List<LevelDesign> listLevel;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        LoadDataLevelDesign();
    }

    /// <summary>
    /// Any missing key or unparsable number throws, which is caught and logged and stops parsing;
    /// levels added before the failure stay in the list. A null result from loadData also throws at
    /// data.Count and ends up in the same catch.
    /// </summary>
    private void LoadDataLevelDesign()
    {
        listLevel = new List<LevelDesign>();

        try
        {
            LitJson.JsonData data = loadData("01 QuarelixJson/LevelDesign");
            for (int i = 0; i < data.Count; i++)
            {
                LevelDesign levelDesign = new LevelDesign();
                levelDesign.level = int.Parse(data[i]["level"].ToString());
                levelDesign.timeFly = float.Parse(data[i]["timeFly"].ToString());
                levelDesign.speedFlyBullet = float.Parse(data[i]["speedFlyBullet"].ToString());
                levelDesign.delayFlyBullet = float.Parse(data[i]["delayFlyBullet"].ToString());
                levelDesign.listWave = new List<WaveLevel>();
                for (int j = 0; j < data[i]["listWave"].Count; j++)
                {
                    WaveLevel waveLevel = new WaveLevel();
                    waveLevel.wave = int.Parse(data[i]["listWave"][j]["wave"].ToString());
                    waveLevel.maxEnemyFly = int.Parse(data[i]["listWave"][j]["maxEnemyFly"].ToString());
                    waveLevel.maxFlyAttack = int.Parse(data[i]["listWave"][j]["maxFlyAttack"].ToString());
                    waveLevel.goGroup = int.Parse(data[i]["listWave"][j]["goGroup"].ToString());
                    waveLevel.typeFlyPath = int.Parse(data[i]["listWave"][j]["typeFlyPath"].ToString());
                    levelDesign.listWave.Add(waveLevel);
                }
                listLevel.Add(levelDesign);
            }
            Debug.Log("listLevel.Count:" + listLevel.Count);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }



    /// <summary>
    /// Returns null when no TextAsset exists at the Resources path; otherwise LitJson parses the
    /// whole text into one JsonData tree.
    /// </summary>
    public static LitJson.JsonData loadData(string fileName)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(fileName);
        if (textAsset != null)
        {
            return LitJson.JsonMapper.ToObject(textAsset.text);
        }
        return null;
    }
}
