// Stand-in for the Facebook SDK for Unity (Facebook.Unity), under the names CSoomlaManager calls.
// Init and login answer through their callbacks; the login dialog signs in the user named in the text asset
// Facebook/Account (src/Resources/Facebook/Account.json), unless a test makes it fail (FB.loginFails). The share
// dialog sends the app to the background and back; with no network it does not open and answers nothing.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult { }

    public interface IShareResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        private class Result : ILoginResult, IShareResult
        {
            public string PostId { get; set; }
        }

        private static int s_nPostCount;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // Tests only: whether the next login dialogs are cancelled.
        public static bool loginFails;

        public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            if (!loginFails)
                AccessToken.CurrentAccessToken = new AccessToken { UserId = JsonDocument.Parse(((TextAsset)Resources.Load("Facebook/Account")).text).RootElement.GetProperty("id").GetString() };
            callback(new Result());
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        // Posts for the signed-in user; with no one signed in the share is cancelled (no post id).
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, Action<IShareResult> callback)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            Application.PauseAndResume();
            callback(new Result { PostId = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId + "_" + ++s_nPostCount : null });
        }
    }
}
