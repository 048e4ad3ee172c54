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
        string ࢄ { get; }
    }

    public class AccessToken
    {
        public static AccessToken fny { get; internal set; }
        public string foa { get; internal set; }
    }

    public static class FB
    {
        private class Result : ILoginResult, IShareResult
        {
            public string ࢄ { get; set; }
        }

        private static int s_nPostCount;

        public static bool fop { get; private set; }
        public static bool foo { get { return AccessToken.fny != null; } }

        // Tests only: whether the next login dialogs are cancelled.
        public static bool loginFails;

        public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
        {
            fop = true;
            onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            if (!loginFails)
                AccessToken.fny = new AccessToken { foa = JsonDocument.Parse(((TextAsset)Resources.Load("Facebook/Account")).text).RootElement.GetProperty("id").GetString() };
            callback(new Result());
        }

        public static void LogOut() { AccessToken.fny = null; }

        // Posts for the signed-in user; with no one signed in the share is cancelled (no post id).
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, Action<IShareResult> callback)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            Application.PauseAndResume();
            callback(new Result { ࢄ = foo ? AccessToken.fny.foa + "_" + ++s_nPostCount : null });
        }
    }
}
