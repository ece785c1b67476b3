/*
 * Describes one PvP wave as a campaign level and wave, or as a boss level and mode when B is set,
 * and maps it to a level name. For example, L=8, W=2, B=true gives
 * "DataBossCampaign/LevelBoss8-2".
 */
using UnityEngine;

public class PvPLevelData {
    public int L; // level index
    public int W; // wave index
    public bool B; // is boss
    public PvPLevelData() { }

    public string ToLevelNamePath()
    {
        if (B)
        {
            return string.Format("DataBossCampaign/LevelBoss{0}-{1}", L, W);
        }
        return string.Format("Level{0}-{1}", L, W);
    }
}
