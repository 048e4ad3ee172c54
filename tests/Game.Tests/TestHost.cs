using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for a test, as the example plays it: a fresh save folder, the server stand-in on free loopback
/// ports with the game client pointed at it, the scenes the game loads recorded, the labels' fonts, and frames run until
/// something holds.
/// </summary>
public class TestHost : IDisposable
{
    static UIFont s_font;
    public readonly CGameServer server = new CGameServer(Path.Combine(AppContext.BaseDirectory, "seed.json"), CNetClient.ReadSetting("Settings/Billing", "ReceiptKey"));
    public readonly CGameClient client = CSingleton<CNetClient>.Instance.m_ClientGame;
    public readonly List<string> loaded = new List<string>();

    public TestHost()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Application.sceneLoader = scene => { loaded.Add(scene); if (scene == CDefine.INIT_SCENE_NAME) Scene(typeof(CInitUI), scene, root => { }); };
        Application.quitRequested = false;   // each test is a run of its own
        ((CQuestControl)CClient.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL)).ResetQuest();   // no quest moved yet
        // The labels' two fonts, as the scenes' labels load them; labels here use SAF_B, the one English keeps.
        foreach (string name in new[] { "NotoSans_Font", "SAF_B" })
            s_font = (UIFont)Resources.Load("Fonts/" + name, typeof(UIFont));
        CLocalization.Initialize();
        server.m_State.startPackArrow = server.m_State.startPackCount = 0;   // no event reward waiting unless a test puts one there
        server.Start(0, 0);
        client.pConnectInfo.iPort = server.GamePort;
        client.ResetErrorPacket();
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(GameObject.Find(CDefine.INIT_SCENE_NAME));
        client.Disconnect();
        server.Stop();
    }

    /// <summary>The server stand-in's HTTP hosts on a free loopback port, the named hosts mapped to it.</summary>
    public static CHttpServer StartHttp(CGameServer server, params string[] hosts)
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        CHttpServer http = new CHttpServer(server, port);
        http.Start();
        foreach (string name in hosts)
            WWW.hostMap[name] = "127.0.0.1:" + port;
        return http;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        Transform found = parent.transform.Find(name);
        if (found != null) return found.gameObject;
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>The component on the named child (on the object itself for no name), added once; a label gets the font.</summary>
    public static T Widget<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = name == null ? parent : Child(parent, name);
        T widget = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (widget is UILabel label) label.font = s_font;
        return widget;
    }

    /// <summary>The prefab the resources hand out for a popup, built from its view.</summary>
    public static GameObject Prefab(string path)
    {
        return (GameObject)ResourceSwitcher.Load("Prefabs/UI/" + path);
    }

    /// <summary>A scene as the example fills it: the screen over the anchor popups hang on and the widgets fill puts
    /// there, set before the screen wakes.</summary>
    public static CUI Scene(Type screen, string scene, Action<GameObject> fill)
    {
        GameObject root = new GameObject(scene);
        root.SetActive(false);
        Child(root, "Anchor");
        fill(root);
        CUI ui = (CUI)root.AddComponent(screen);
        ui.m_goUIRoot = root;
        ui.sceneName = scene;
        root.SetActive(true);
        return ui;
    }

    public static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            FrameDriver.Step(0.05f);
            Thread.Sleep(10);   // wall time for the server stand-in's replies, also on a busy machine
        }
        Assert.True(done());
    }

    /// <summary>A click as NGUI's button message delivers it.</summary>
    public static void Click(CUI screen, string button)
    {
        screen.GetUI(button).gameObject.SendMessage("OnClick");
    }
}
