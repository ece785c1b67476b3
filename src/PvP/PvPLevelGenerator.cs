/*
 * Builds a 48-wave PvP level list scaled by a CP range and serializes it to JSON. CreateLevelData
 * clamps the range and lists the campaign boss levels. It fills every sixth wave with a random
 * boss level and mode, and the rest with random normal levels whose range grows up to wave 20.
 * ParseLevelData replaces the list from JSON instead. Both reset playingWaveIndex, which WaveIndex
 * and IsLevelEnded read.
 */
using UnityEngine;
using JsonFx.Json;

public class PvPLevelGenerator : TSingleton<PvPLevelGenerator> {
	public const int TARGET_MAX_WAVE = 48;
	public const int TARGET_BOSS_WAVE_DELTA = 6;

    public const int CAMPAIN_BOSS_WAVE_DELTA = 4;
	public const int CURRENT_MAX_MULTI_BOSS = 29;

	/// <summary>
	/// This and the four tables below are indexed by (int)CPRange - 1.
	/// </summary>
	BossMode[] maxBossModeConfigs = new BossMode[]{BossMode.Easy, BossMode.Easy, BossMode.Medium, BossMode.Medium, BossMode.Medium, BossMode.Crazy};

	/// <summary>
	/// At wave w, capped at 20, min = startMin + (w-1)*minInc and max = startMax + (w-1)*maxInc.
	/// For Range_1 at wave 3, min is 4+2*1=6 and max is 9+2*2=13, so levels 6..12 are drawn.
	/// </summary>
	int[] startWaveMinRange = new int[]{ 4, 6, 8, 10, 12, 16 };
	int[] startWaveMaxRange = new int[]{ 9, 11, 13, 15, 17, 24 };

	int[] minRangeIncRatio = new int[]{1, 1, 2, 3, 3, 4};
	int[] maxRangeIncRatio = new int[]{2, 2, 3, 4, 5, 5};

	int playingWaveIndex = 0;

    int[] allBossLevels;
	PvPLevelData[] pvpLevelData;
    CPRange cPRange;

	/// <summary>
	/// Zero-based index into the 48-entry list, with no bounds check.
	/// </summary>
	public PvPLevelData GetNextWave(int waveIndex)
	{
		return pvpLevelData[waveIndex];
	}

    public bool IsLevelEnded()
    {
        return playingWaveIndex >= TARGET_MAX_WAVE;
    }

	public void CreateLevelData(CPRange cpRange)
	{
        ValideCPRange(ref cpRange);
        // Boss levels are the multiples of 4 from 4 to 116, 29 entries in all.
        allBossLevels = GetAllBossLevels();
        pvpLevelData = new PvPLevelData[TARGET_MAX_WAVE];
		// Waves are numbered from 1 here but stored from index 0. Waves 6, 12, ..., 48, eight in
		// all, are bosses.
		for(int i = 1; i <= TARGET_MAX_WAVE; i++)
        {
			if (IsBossWave(i))
				pvpLevelData[i - 1] = RandomBossWave(cpRange, i);
			else
				pvpLevelData[i - 1] = RandomNormalWave(cpRange, i);
		}
		playingWaveIndex = 0;

    }

    public PvPLevelData[] Levels
    {
        get
        {
            return pvpLevelData;
        }
    }

    public void ParseLevelData(string jsonLevelData)
    {
        playingWaveIndex = 0;
        if(!string.IsNullOrEmpty(jsonLevelData))
        {
            // Null or empty JSON keeps the previous list while still resetting the index.
            pvpLevelData = JsonReader.Deserialize<PvPLevelData[]>(jsonLevelData);
        }
    }

    public string ToJsonString()
    {
        return JsonWriter.Serialize(pvpLevelData);
    }

    int[] GetAllBossLevels()
    {
        int[] bossLevels = new int[CURRENT_MAX_MULTI_BOSS];
        for (int i = 0; i < bossLevels.Length; i++)
        {
            bossLevels[i] = (i + 1) * CAMPAIN_BOSS_WAVE_DELTA;
        }
        return bossLevels;
    }

	PvPLevelData RandomBossWave(CPRange cpRange, int wave)
    {
        PvPLevelData data = new PvPLevelData();
        data.B = true;
        data.L = GetRandomBossLevelByCP(cpRange, wave);
        BossMode randomBoss = GetRandomBossModeByCP(cpRange);
        data.W = (int)randomBoss;
        return data;

    }

    /// <summary>
    /// For Range_k the window holds k+2 slots starting at (wave/6)*(k+2) - (k+1). For Range_1 at
    /// wave 12, the start is 2*3-2=4 and the end is 7. Slots 4..6 map to levels 16, 20 or 24
    /// through allBossLevels[slot-1].
    /// </summary>
    int GetRandomBossLevelByCP(CPRange cpRange, int pvpWave)
    {
        int bossIndex = 0;
        int startIndex = 0;
        int endIndex = 0;
        switch (cpRange)
        {
            case CPRange.Range_1:
                startIndex = (pvpWave / TARGET_BOSS_WAVE_DELTA) * 3 - 2;
                endIndex = startIndex + 3;
                break;
            case CPRange.Range_2:
                startIndex = (pvpWave / TARGET_BOSS_WAVE_DELTA) * 4 - 3;
                endIndex = startIndex + 4;
                break;
            case CPRange.Range_3:
                startIndex = (pvpWave / TARGET_BOSS_WAVE_DELTA) * 5 - 4;
                endIndex = startIndex + 5;
                break;
            case CPRange.Range_4:
                startIndex = (pvpWave / TARGET_BOSS_WAVE_DELTA) * 6 - 5;
                endIndex = startIndex + 6;
                break;
            case CPRange.Range_5:
                startIndex = (pvpWave / TARGET_BOSS_WAVE_DELTA) * 7 - 6;
                endIndex = startIndex + 7;
                break;
        }
        // A window reaching slot 29 is pinned to slots 23..29, with the end exclusive at 30. For
        // Range_5 at wave 30, the start of 29 is replaced, giving levels 92..116.
        if (endIndex >= CURRENT_MAX_MULTI_BOSS)
        {
            endIndex = CURRENT_MAX_MULTI_BOSS + 1;
            startIndex = endIndex - 7;
        }
        bossIndex = Random.Range(startIndex, endIndex);
        return allBossLevels[bossIndex - 1];
    }

	BossMode GetRandomBossModeByCP(CPRange cpRange)
    {
        // Draws uniformly from 1 to the integer value of the range's top mode, so the BossMode
        // values must run upward from 1.
        int bossType = (int)maxBossModeConfigs[(int)cpRange - 1];
        return (BossMode)(Random.Range(1, bossType + 1));
    }

	PvPLevelData RandomNormalWave(CPRange cpRange, int pvpWave)
    {
        PvPLevelData data = new PvPLevelData();
        data.B = false;
        int level = RandomNormalLevel(cpRange, pvpWave);
		// Waves 1-8 use the PvP wave as the campaign wave. Later waves draw 1-9, widened to 1-10
		// when the level is not a multiple of 4.
		int wave = pvpWave <= 8 ? pvpWave : Random.Range (1, 10);
		if (level % CAMPAIN_BOSS_WAVE_DELTA != 0 && pvpWave > 8)
			wave = Random.Range (1, 11);
		data.L = level;
		data.W = wave;
		return data;
    }

    int RandomNormalLevel(CPRange cpRange, int pvpWave)
    {
		int cpRangeIndex = (int)cpRange - 1;
		// Growth stops here, so waves 20 to 48 share one level range.
		if (pvpWave >= 20)
			pvpWave = 20;
		int minLevel = startWaveMinRange [cpRangeIndex] + (pvpWave - 1) * minRangeIncRatio [cpRangeIndex];
		int maxLevel = startWaveMaxRange [cpRangeIndex] + (pvpWave - 1) * maxRangeIncRatio [cpRangeIndex];
		return Random.Range (minLevel, maxLevel);
    }

    /// <summary>
    /// Clamps the range into Range_1..Range_5 so the table lookups stay in bounds.
    /// </summary>
    void ValideCPRange(ref CPRange cpRange)
    {
        if (cpRange > CPRange.Range_5)
        {
            cpRange = CPRange.Range_5;
        }
        else if (cpRange < CPRange.Range_1)
        {
            cpRange = CPRange.Range_1;
        }
    }

    /// <summary>
    /// Takes one-based wave numbers; 6, 12 and 18 are boss waves.
    /// </summary>
    bool IsBossWave(int waveIndex)
    {
        return waveIndex % TARGET_BOSS_WAVE_DELTA == 0;
    }

    public int WaveIndex
    {
        get
        {
            return playingWaveIndex;
        }
    }
}
