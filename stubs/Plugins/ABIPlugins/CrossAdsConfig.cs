// Stand-in for the game maker's cross-promotion and ads config (ABIPlugins.CrossAdsConfig), not rebuilt: the
// fields the game reads, holding the defaults the game's own code falls back to where it has no config.
namespace ABIPlugins
{
    public class CrossAdsConfig
    {
        /// <summary>Percent chance that a run uses the maker's server for the global leaderboard.</summary>
        public int abiServerGlobalPercentage = 0;

        /// <summary>Ad breaks at the start of a run that show nothing (AdmobManager's own handler uses 3).</summary>
        public int maxDelayCountToEnableShowAd = 3;

        /// <summary>Whether the maker's own ("house") video and interstitial ads are loaded.</summary>
        public bool enableHourseVideoAd = false;

        /// <summary>Seconds between cloud saves (AdmobManager puts 180 where the config has none).</summary>
        public int syncSaveGameDurcation = 180;

        /// <summary>Combat-power bounds of the PvP ranges; null lets the game use its own table.</summary>
        public float[] combatPowerPvPRanges = null;

        /// <summary>Seconds before the double-gold video may be offered again (UIDoubleGold uses 300).</summary>
        public int timeDelayVideoDoubleGold = 300;
    }
}
