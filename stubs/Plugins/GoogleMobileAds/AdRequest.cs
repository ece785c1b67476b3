// Stand-in for the Google Mobile Ads SDK's ad request (GoogleMobileAds.Api.AdRequest and its Builder, old v3
// API), not rebuilt: called members only. The builder collects the targeting the game sets; Build makes the request,
// which the stand-in only describes in its log, as there is no ad server to send it to.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        readonly List<string> testDevices;
        readonly HashSet<string> keywords;
        readonly DateTime? birthday;
        readonly Gender? gender;
        readonly bool? childDirectedTreatment;
        readonly Dictionary<string, string> extras;
        readonly List<MediationExtras> mediationExtras;

        AdRequest(Builder builder)
        {
            testDevices = new List<string>(builder.testDevices);
            keywords = new HashSet<string>(builder.keywords);
            birthday = builder.birthday;
            gender = builder.gender;
            childDirectedTreatment = builder.childDirectedTreatment;
            extras = new Dictionary<string, string>(builder.extras);
            mediationExtras = new List<MediationExtras>(builder.mediationExtras);
        }

        /// <summary>The request's targeting in one line, for the log.</summary>
        internal string Describe()
        {
            // The SDK's AdRequest has no such method; it only carries the targeting to the ad
            // server. Here an empty request gives an empty string, and one with the keyword
            // "games" and a Vungle extra gives "keywords games; VungleRewardedVideoMediationExtras
            // all_placements=p1,p2".
            var parts = new List<string>();
            if (keywords.Count > 0) parts.Add("keywords " + string.Join(", ", keywords));
            if (testDevices.Count > 0) parts.Add("test devices " + string.Join(", ", testDevices));
            if (gender.HasValue) parts.Add("gender " + gender.Value);
            if (birthday.HasValue) parts.Add("birthday " + birthday.Value.ToString("yyyy-MM-dd"));
            if (childDirectedTreatment.HasValue) parts.Add("child-directed " + childDirectedTreatment.Value);
            foreach (var extra in extras) parts.Add(extra.Key + "=" + extra.Value);
            foreach (MediationExtras mediation in mediationExtras)
                foreach (var extra in mediation.Extras) parts.Add(mediation.GetType().Name + " " + extra.Key + "=" + extra.Value);
            return string.Join("; ", parts);
        }

        public class Builder
        {
            internal readonly List<string> testDevices = new List<string>();
            internal readonly HashSet<string> keywords = new HashSet<string>();
            internal DateTime? birthday;
            internal Gender? gender;
            internal bool? childDirectedTreatment;
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            internal readonly List<MediationExtras> mediationExtras = new List<MediationExtras>();

            public Builder AddKeyword(string keyword)
            {
                keywords.Add(keyword);
                return this;
            }

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                this.birthday = birthday;
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                this.gender = gender;
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                childDirectedTreatment = tagForChildDirectedTreatment;
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public Builder AddMediationExtras(MediationExtras extras)
            {
                mediationExtras.Add(extras);
                return this;
            }

            public AdRequest Build() => new AdRequest(this);
        }
    }
}
