/*
 * Gives a minimum wave HP per league: base plus step times wave index, with both tables indexed by
 * league value minus 1. For league 2 at wave 3, this gives 6 + 1.2*3 = 9.6.
 */
using UnityEngine;

public class PVPHPCustomize {

    static float[] minHPs = new float[] { 5, 6, 7, 8, 9, 10 };
    static float[] hpStep = new float[] { 1, 1.2f, 1.4f, 1.6f, 1.8f, 2f };

    public static float GetMinHP(LeagueType leagueType, int waveIndex)
    {
        int leagueIndex = ((int)leagueType) - 1;
        return minHPs[leagueIndex] + hpStep[leagueIndex] * waveIndex;
    }
}
