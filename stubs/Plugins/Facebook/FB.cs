// Stand-in for the Facebook SDK for Unity (Facebook.Unity), not rebuilt: called members only. No one is logged in
// until the game asks: login then signs in the local player (their id from the FB_USER_ID setting) without a Facebook
// dialog; an app invite is logged with Debug.Log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
    }

    class LoginResult : ILoginResult
    {
        public AccessToken AccessToken { get; internal set; }
        public string Error => null;
        public bool Cancelled => false;
    }

    public static class FB
    {
        /// <summary>The local player's Facebook id, when FB_USER_ID does not name one.</summary>
        public const string DefaultUserId = "100000000000001";

        /// <summary>The app's Facebook id (the SDK reads it from its settings asset): set by the host; empty until then.</summary>
        public static string AppId { get; set; } = "";

        public static bool IsLoggedIn { get; internal set; }

        /// <summary>Signs the local player in at once and hands the result to the callback.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
            AccessToken.CurrentAccessToken = new AccessToken { UserId = string.IsNullOrEmpty(userId) ? DefaultUserId : userId };
            IsLoggedIn = true;
            Debug.Log("Facebook: logged in as " + AccessToken.CurrentAccessToken.UserId);
            if (callback != null)
            {
                callback(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
            }
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl) => Debug.Log("Facebook: app invite " + appLinkUrl);
        }
    }
}
