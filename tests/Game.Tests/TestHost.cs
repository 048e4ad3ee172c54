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
/// ports with the game client pointed at it, the scenes the game loads recorded, the labels' fonts and the widgets of
/// the popups' blank prefabs (their art is not here), and frames run until something holds.
/// </summary>
public class TestHost : IDisposable
{
    static UIFont s_font;
    public readonly CGameServer server = new CGameServer(Path.Combine(AppContext.BaseDirectory, "seed.json"), CNetClient.ReadSetting("Settings/Billing", "ReceiptKey"));
    public readonly CGameClient client = CSingleton<CNetClient>.Instance.m_ClientGame;
    public readonly List<string> loaded = new List<string>();

    public static UIFont Font { get { return s_font; } }

    public TestHost()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Application.sceneLoader = loaded.Add;
        Application.quitRequested = false;   // each test is a run of its own
        if (s_font == null)
        {
            // The labels' two fonts; labels here use SAF_B, the one English keeps.
            foreach (string name in new[] { "NotoSans_Font", "SAF_B" })
            {
                s_font = new GameObject(name).AddComponent<UIFont>();
                UnityEngine.Object.DontDestroyOnLoad(s_font);
            }
            Prefab("popup_set_ok", "txt_popup_set_ok_contents", "Btt_popup_set_ok");
            Prefab("popup_set_ok_no", "txt_popup_set_ok_no_contents", "Btt_popup_set_ok_no_ok", "Btt_popup_set_ok_no_no");
            Prefab("popup_set_empty", "txt_popup_set_empty_contents");
            Child(Prefab("ChatWindow", "ChatTextListUILabel"), "ChatTextList");
        }
        CLocalization.Initialize();
        server.Start(0, 0);
        client.pConnectInfo.iPort = server.GamePort;
        client.ResetErrorPacket();
    }

    public void Dispose()
    {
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

    /// <summary>Puts a label and buttons on the blank prefab the resources hand out for a popup.</summary>
    public static GameObject Prefab(string path, string label, params string[] buttons)
    {
        var prefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/" + path);
        GameObject text = Child(prefab, label);
        if (text.GetComponent<UILabel>() == null) text.AddComponent<UILabel>().font = s_font;
        foreach (string button in buttons)
            if (Child(prefab, button).GetComponent<UIButtonMessage>() == null) Child(prefab, button).AddComponent<UIButtonMessage>();
        return prefab;
    }

    public static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            FrameDriver.Step(0.05f);
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    /// <summary>A click as NGUI's button message delivers it.</summary>
    public static void Click(CUI screen, string button)
    {
        screen.GetUI(button).gameObject.SendMessage("OnClick");
    }
}
