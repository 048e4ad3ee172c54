// Stand-in for UnityEngine.Time, fed by the host's frame driver.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        internal static int frameCount { get; set; }
    }

    /// <summary>The host's frame driver: advances the engine by one frame of the given length.</summary>
    public static class FrameDriver
    {
        /// <summary>Time, then a pending scene load, the app's pause and resume, then the behaviours' frame (Start, Update, coroutines, LateUpdate,
        /// destroys, end-of-frame coroutines) and the navigation agents' steps; keys pressed for this frame are
        /// released after it.</summary>
        public static void Step(float delta)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += delta;
            Time.deltaTime = delta * Time.timeScale;
            Time.time += Time.deltaTime;
            Application.ActivatePendingScene();
            Application.SendPause();
            MonoBehaviour.RunFrame();
            NavMeshAgent.MoveAgents(Time.deltaTime);
            Input.s_keysDown.Clear();
        }
    }
}
