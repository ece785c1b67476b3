// Stand-in for the Google Mobile Ads SDK's mediation extras (GoogleMobileAds.Api.Mediation, old v3 API), not
// rebuilt: called members only. Extras are the settings a request hands on to a mediated ad network.
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        internal readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
    }
}
