using System.Linq;
using UnityEngine;
using Xunit;

public class PvPTests : SceneTest
{
    [Fact]
    public void LevelDataHas48WavesWithABossEverySixthAndRoundTrips()
    {
        PvPLevelGenerator generator = PvPLevelGenerator.Instance;
        generator.CreateLevelData(CPRange.Range_3);
        PvPLevelData[] levels = generator.Levels;
        Assert.Equal(48, levels.Length);
        Assert.All(Enumerable.Range(0, 48), i => Assert.Equal((i + 1) % 6 == 0, levels[i].B));
        Assert.All(levels.Where(l => l.B), l => Assert.True(l.L % 4 == 0 && l.W >= 1 && l.W <= (int)BossMode.Medium));
        Assert.All(levels.Where(l => !l.B), l => Assert.InRange(l.W, 1, 10));
        Assert.Equal("DataBossCampaign/LevelBoss" + levels[5].L + "-" + levels[5].W, levels[5].ToLevelNamePath());

        generator.ParseLevelData(generator.ToJsonString());
        Assert.Equal(levels.Select(l => (l.L, l.W, l.B)), generator.Levels.Select(l => (l.L, l.W, l.B)));
    }

    [Fact]
    public void LevelDataForAnyLeagueStaysWithinTheBossLevels()
    {
        foreach (CPRange range in new[] { CPRange.Range_1, CPRange.Range_5, CPRange.Range_6 })
        {
            PvPLevelGenerator.Instance.CreateLevelData(range);
            Assert.All(PvPLevelGenerator.Instance.Levels.Where(l => l.B), l => Assert.InRange(l.L, 4, 116));
        }
    }

    [Fact]
    public void MinimumHPGrowsPerLeagueAndWave()
    {
        Assert.Equal(5f, PVPHPCustomize.GetMinHP(LeagueType.League_1, 0));
        Assert.Equal(30f, PVPHPCustomize.GetMinHP(LeagueType.SuperLeague, 10), 3);
    }

    [Fact]
    public void PoolsSpawnAndDespawnForReuse()
    {
        EngineHost.RegisterPrefab("EffHitBull8", () => new GameObject("EffHitBull8"));
        Load(() => new GameObject("Pools").AddComponent<SpawnPool>().poolName = PoolUtils.POOL_KEY);
        Transform first = PoolUtils.Spawn("EffHitBull8", new Vector3(1, 2, 0), Quaternion.identity);
        Assert.Equal((true, new Vector3(1, 2, 0)), (first.gameObject.activeSelf, first.position));
        PoolUtils.Despawn(first);
        Assert.False(first.gameObject.activeSelf);
        Transform again = PoolUtils.Spawn("EffHitBull8", Vector3.zero, Quaternion.identity);
        Assert.Same(first, again);
        PoolUtils.Despawn(again, 0.5f);
        EngineHost.Run(0.3f);
        Assert.True(again.gameObject.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(again.gameObject.activeSelf);
    }
}
