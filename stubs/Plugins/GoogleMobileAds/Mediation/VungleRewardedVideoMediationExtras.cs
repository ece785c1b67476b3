// Stand-in for the Vungle mediation adapter's extras for Google Mobile Ads
// (GoogleMobileAds.Api.Mediation.Vungle), not rebuilt: called members only.
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        const string AllPlacementsKey = "all_placements";

        /// <summary>The Vungle placements the rewarded video may come from, handed on as one comma-separated extra.</summary>
        public void SetAllPlacements(string[] placements) => Extras[AllPlacementsKey] = string.Join(",", placements);
    }
}
