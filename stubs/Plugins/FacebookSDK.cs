// Stand-in for the Facebook SDK for Unity (Facebook.Unity), under the names CSoomlaManager calls.
// Init and login answer through their callbacks; the login dialog signs in nobody unless a test has
// named the user who signs in (FB.SetLoginUser), as no one uses it on this host.
using System;
using System.Collections.Generic;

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

        private static string s_strLoginUser;
        private static int s_nPostCount;

        public static bool fop { get; private set; }
        public static bool foo { get { return AccessToken.fny != null; } }

        // Tests only: the user who accepts the next login dialogs (null: the dialog is cancelled).
        public static void SetLoginUser(string userId) { s_strLoginUser = userId; }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
        {
            fop = true;
            onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            if (s_strLoginUser != null) AccessToken.fny = new AccessToken { foa = s_strLoginUser };
            callback(new Result());
        }

        public static void LogOut() { AccessToken.fny = null; }

        // Posts for the signed-in user; with no one signed in the share is cancelled (no post id).
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, Action<IShareResult> callback)
        {
            callback(new Result { ࢄ = foo ? AccessToken.fny.foa + "_" + ++s_nPostCount : null });
        }
    }
}
