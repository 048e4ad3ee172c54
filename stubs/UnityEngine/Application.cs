// Stand-in for UnityEngine.Application (with scene loading and the app's pause), Screen, Input, Social and Handheld.
// The host sets persistentDataPath, internetReachability and sceneLoader, presses keys; OpenURL and Quit are recorded,
// not performed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English }

    public enum AndroidActivityIndicatorStyle { Small }

    /// <summary>A scene load; the scene is put in place at the start of the first frame that allows it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string m_scene;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();

        /// <summary>Host: the folder for saved files (a temp folder until the host sets one).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-persistent");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }

        /// <summary>Host: fills the named scene once the objects of the old one are gone.</summary>
        public static Action<string> sceneLoader;
        public static string loadedLevelName { get; private set; }

        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested { get; set; }
        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }

        static bool s_pausing;

        /// <summary>The app goes to the background and comes back (a system dialog over it): at the start of the next
        /// frame the behaviours get OnApplicationPause(true), then OnApplicationPause(false).</summary>
        public static void PauseAndResume() { s_pausing = true; }

        internal static void SendPause()
        {
            if (!s_pausing) return;
            s_pausing = false;
            MonoBehaviour.SendToAll("OnApplicationPause", true);
            MonoBehaviour.SendToAll("OnApplicationPause", false);
        }

        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var op = new AsyncOperation { m_scene = levelName };
            s_loads.Add(op);
            return op;
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then asks the host for the scene.</summary>
        internal static void ActivatePendingScene()
        {
            AsyncOperation op = s_loads.Find(o => o.allowSceneActivation);
            if (op == null) return;
            s_loads.Remove(op);
            Object.FlushDestroyed();
            foreach (Object o in Object.live.ToArray())
                if (o is GameObject go && go.transform.parent == null && !go.m_asset && !go.m_keepOnLoad) go.DestroyTree();
            loadedLevelName = op.m_scene;
            sceneLoader?.Invoke(op.m_scene);
            op.isDone = true;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        /// <summary>Host: the key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_keysDown.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static float GetAxis(string axisName) { return 0f; }
    }

    /// <summary>The platform's sign-in (Game Center): it signs in the user named in the text asset Social/Account
    /// (src/Resources/Social/Account.json), unless a test makes it fail; a report is kept for the signed-in user
    /// (and logged), and fails when no one is signed in.</summary>
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        /// <summary>What was reported, by "user id/leaderboard or achievement id": the last score or progress.</summary>
        public static readonly Dictionary<string, double> reported = new Dictionary<string, double>();

        /// <summary>Tests: whether the next sign-ins fail (no one signs in).</summary>
        public static bool loginFails { get; set; }

        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id { get; private set; } = "0";
            public string userName { get; private set; } = string.Empty;
            public void Authenticate(Action<bool> callback)
            {
                authenticated = !loginFails;
                if (authenticated)
                {
                    JsonElement user = JsonDocument.Parse(((TextAsset)Resources.Load("Social/Account")).text).RootElement;
                    id = user.GetProperty("id").GetString();
                    userName = user.GetProperty("userName").GetString();
                }
                callback(authenticated);
            }
        }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(Report(achievementID, progress)); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback(Report(board, score)); }

        static bool Report(string id, double value)
        {
            if (!localUser.authenticated) return false;
            reported[localUser.id + "/" + id] = value;
            Debug.Log("Social: " + id + " = " + value + " kept for " + localUser.id);
            return true;
        }
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }
    }

    /// <summary>No activity indicator is shown here.</summary>
    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(System.Action<bool> callback);
    }
}
