/*
 * Tests of the engine's MonoBehaviour emulation: message order, coroutines started and stopped by
 * name, SendMessage to private handlers, Instantiate, and scene loading. The Probe behaviour
 * writes each message it gets to the static log, and the tests that read the log clear it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// The log is static so that Probe instances can write to it. It is shared by every test in the
    /// class.
    /// </summary>
    static readonly List<string> log = new List<string>();

    class Probe : MonoBehaviour
    {
        public GameObject m_target;
        public int m_count;
        void Awake() { log.Add("Awake"); }
        void OnEnable() { log.Add("OnEnable"); }
        void Start() { log.Add("Start"); }
        void Update() { log.Add("Update"); }
        void LateUpdate() { log.Add("LateUpdate"); }
        void OnDisable() { log.Add("OnDisable"); }
        void OnDestroy() { log.Add("OnDestroy"); }
        void EH_btn_Buy(GameObject button) { log.Add("Buy " + button.name); }
        void EH_btn_Close() { log.Add("Close"); }
        /// <summary>
        /// Count raises m_count by one each time a wait of the given number of seconds ends, until
        /// the coroutine is stopped.
        /// </summary>
        IEnumerator Count(float seconds)
        {
            while (true) { yield return new WaitForSeconds(seconds); m_count++; }
        }
    }

    [Fact]
    public void BehaviourGetsUnitysMessagesInOrder()
    {
        log.Clear();
        var go = new GameObject("probe");
        go.AddComponent<Probe>();
        FrameDriver.Step(0.1f);
        FrameDriver.Step(0.1f);
        go.SetActive(false);
        go.SetActive(true);
        Object.Destroy(go);
        // Destroy only marks the object, and it goes away at the end of the next frame.
        Assert.True(go != null);   // destroyed at the end of the frame
        FrameDriver.Step(0.1f);
        Assert.True(go == null);
        // Start runs once, before the first Update. Disabling and re-enabling give OnDisable then
        // OnEnable, and destruction gives OnDisable then OnDestroy.
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate", "OnDisable", "OnEnable",
            "Update", "LateUpdate", "OnDisable", "OnDestroy" }, log);
    }

    [Fact]
    public void CoroutineStartedByNameStopsByName()
    {
        var probe = new GameObject("probe").AddComponent<Probe>();
        probe.StartCoroutine("Count", 1);
        for (int i = 0; i < 5; i++) FrameDriver.Step(0.6f);
        // Each wait is counted from the frame that ended the previous one. With 0.6 s frames the
        // count rises at 1.2 s and 2.4 s, and at 3.0 s the third wait, due at 3.4 s, has not
        // ended.
        Assert.Equal(2, probe.m_count);
        probe.StopCoroutine("Count");
        for (int i = 0; i < 5; i++) FrameDriver.Step(0.6f);
        Assert.Equal(2, probe.m_count);
        Object.DestroyImmediate(probe.gameObject);
    }

    [Fact]
    public void SendMessageReachesPrivateHandlersWithTheArgument()
    {
        var screen = new GameObject("screen");
        screen.AddComponent<Probe>();
        var button = new GameObject("Btt_buy");
        log.Clear();
        screen.SendMessage("EH_btn_Buy", button, SendMessageOptions.DontRequireReceiver);
        // EH_btn_Close takes no parameter, yet the message still reaches it even though an
        // argument is passed.
        screen.SendMessage("EH_btn_Close", button, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(new[] { "Buy Btt_buy", "Close" }, log);
        Object.DestroyImmediate(screen);
        Object.DestroyImmediate(button);
    }

    [Fact]
    public void InstantiateCopiesTheTreeAndPointsInnerReferencesAtTheCopies()
    {
        var prefab = new GameObject("popup");
        var child = new GameObject("label");
        child.transform.parent = prefab.transform;
        child.transform.localPosition = new Vector3(1f, 2f, 3f);
        child.SetActive(false);
        var probe = prefab.AddComponent<Probe>();
        probe.m_target = child;
        probe.m_count = 7;

        var copy = (GameObject)Object.Instantiate(prefab);
        Transform copiedChild = copy.transform.Find("label");
        var copiedProbe = copy.GetComponent<Probe>();
        Assert.Equal("popup(Clone)", copy.name);
        Assert.Equal(new Vector3(1f, 2f, 3f), copiedChild.localPosition);
        Assert.False(copiedChild.gameObject.activeSelf);
        Assert.Equal(7, copiedProbe.m_count);
        // The copied m_target points at the copy's child, not at the prefab's.
        Assert.Same(copiedChild.gameObject, copiedProbe.m_target);
        // The child is inactive, so it is only found when includeInactive is true.
        Assert.Single(copy.GetComponentsInChildren<Transform>());
        Assert.Equal(2, copy.GetComponentsInChildren<Transform>(true).Length);
        Object.DestroyImmediate(prefab);
        Object.DestroyImmediate(copy);
    }

    [Fact]
    public void SceneLoadKeepsOnlyDontDestroyOnLoadObjects()
    {
        var kept = new GameObject("kept");
        var dropped = new GameObject("dropped");
        Object.DontDestroyOnLoad(kept.AddComponent<Probe>());
        var filled = new List<string>();
        // The loader hook fills the new scene. It is cleared at the end of the test so other tests
        // do not use it.
        Application.sceneLoader = name => { filled.Add(name); new GameObject("scene root"); };

        AsyncOperation op = Application.LoadLevelAsync("Lobby");
        // While activation is held back, the load does not finish and the old scene's objects
        // stay.
        op.allowSceneActivation = false;
        FrameDriver.Step(0.1f);
        Assert.False(op.isDone);
        Assert.True(dropped != null);
        op.allowSceneActivation = true;
        FrameDriver.Step(0.1f);

        Assert.True(op.isDone);
        Assert.Equal(new[] { "Lobby" }, filled);
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.True(kept != null);
        Assert.True(dropped == null);
        Assert.NotNull(GameObject.Find("scene root"));
        Application.sceneLoader = null;
        Object.DestroyImmediate(kept);
    }
}
