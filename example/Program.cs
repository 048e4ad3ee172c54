// The host's part, which Unity plays for the game: sets the save folder, fills each scene the game loads with the
// screen that scene starts, loads the first scene and runs frames on the engine stand-in's frame driver, printing what
// the game logs, each scene load, each popup opened with what its labels say, each request sent, each page opened and,
// before a scene change and at the end, what the screen's own labels say; at the end, the player's counters. It taps,
// presses keys and cuts the network at the frames it is told. The scenes' art is not here: a scene is its screen over
// the few widgets the code looks up without a check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string USAGE = "options: --scene <name> --frames <n> | --seconds <s> --click <frame>:<handler>[:<button>] --tap <frame>:<name>[=<item>] " +
		"--key <frame>:<KeyCode> --offline <frame>:<frame> --match <map>:<win 0|1>:<rank>:<kills> --data <folder>";
	// Game time of one frame.
	const float FRAME = 0.05f;

	// The screen class each scene starts; a scene whose screen is not in this code (the game, mission select,
	// inventory) stays empty.
	static readonly Dictionary<string, Type> s_screens = new Dictionary<string, Type>
	{
		{ CDefine.INIT_SCENE_NAME, typeof(CInitUI) },
		{ CDefine.PATCH_SCENE_NAME, typeof(CPatchUI) },
		{ CDefine.APP_TITLESCENE, typeof(CTitleUI) },
		{ CDefine.LOBBY_SCENE_NAME, typeof(CMainUI) },
		{ CDefine.sceneResult, typeof(CResultUI) },
		{ CDefine.ksRewardFileName, typeof(CRewardUI) },
	};

	// The widgets under each screen's root: the anchor popups hang on and the sprite the patch scene fades.
	static readonly Dictionary<string, Type> s_widgets = new Dictionary<string, Type>
	{
		{ "Anchor", typeof(Transform) },
		{ "company_logo", typeof(UISprite) },
	};

	static CUI s_screen;
	// The objects the scene starts hidden, which the screen line names while they are shown.
	static readonly List<GameObject> s_hidden = new List<GameObject>();
	static int s_frame, s_lastRequest;
	// The screen's own line as the last frame left it, printed when the scene changes.
	static string s_screenLine;

	// The host's own lines carry the frame they come in; the game's log lines are printed as the game writes them.
	static void Print(string line)
	{
		Console.WriteLine("[frame " + s_frame + "] " + line);
	}

	public static int Main(string[] args)
	{
		string scene = CDefine.PATCH_SCENE_NAME, data = Path.Combine(Path.GetTempPath(), "game-example");
		int frames = 400;
		List<string[]> clicks = new List<string[]>(), taps = new List<string[]>(), keys = new List<string[]>();
		string[] offline = { "0", "0" }, match = null;
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (value == null || !args[i].StartsWith("--")) { Console.Error.WriteLine(USAGE); return 1; }
			switch (args[i])
			{
				case "--scene": scene = value; break;
				case "--frames": frames = int.Parse(value); break;
				case "--seconds": frames = (int)(float.Parse(value) / FRAME); break;
				case "--click": clicks.Add(value.Split(':')); break;
				case "--tap": taps.Add(value.Split(':')); break;
				case "--key": keys.Add(value.Split(':')); break;
				case "--offline": offline = value.Split(':'); break;
				case "--match": match = value.Split(':'); break;
				case "--data": data = value; break;
				default: Console.Error.WriteLine(USAGE); return 1;
			}
		}

		Application.persistentDataPath = Path.GetFullPath(data);
		Directory.CreateDirectory(Application.persistentDataPath);
		Application.sceneLoader = Fill;
		// The labels' two fonts, which the scenes' labels hold and the localization looks up among the loaded assets.
		foreach (string font in new[] { "NotoSans_Font", "SAF_B" })
			Resources.Load("Fonts/" + font, typeof(UIFont));
		NetworkLibrary.CNetSocket.onSend = sub => { s_lastRequest = s_frame; Print("request " + sub); };
		if (scene != CDefine.PATCH_SCENE_NAME)
		{
			// Started past the patch and title scenes: the host does what they would have done (the boot's loads, the connect).
			((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).LoadFile();
			ReceiptFile.InitFilePath(Application.persistentDataPath);
			ReceiptFile.Load();
			CLocalization.Initialize();
			// signed in as the patch scene's guest login does
			CSingleton<CNetClient>.Instance.strNickname = CSingleton<CNetClient>.Instance.strAccountID = CLocalization.Get("script_name_guest", false);
			CSingleton<CNetClient>.Instance.ConnectGameServer();
		}
		if (scene == CDefine.ksRewardFileName)
			LeaveLobbyForTheGacha();
		// As the lobby, the host sends its scene's first request once its entry (the login) is answered.
		while (!CSingleton<CNetClient>.Instance.m_ClientGame.ExistLastPacket())
			Thread.Sleep(10);
		if (scene == CDefine.sceneResult && match != null)
			scene = CDefine.LOBBY_SCENE_NAME;   // the match is played from the lobby; its end loads the result scene
		Application.LoadLevel(scene);

		HashSet<GameObject> shown = new HashSet<GameObject>();
		HashSet<CSystemMessageControl.CMessage> messages = new HashSet<CSystemMessageControl.CMessage>();
		int pages = 0, quiet = 0, clicked = 0;
		string webView = string.Empty;
		Transform tapped = null;
		for (s_frame = 1; s_frame <= frames && !Application.quitRequested; s_frame++)
		{
			// Between the two frames of --offline, the device has no network.
			if (s_frame == int.Parse(offline[0]) || s_frame == int.Parse(offline[1]))
			{
				Application.internetReachability = s_frame == int.Parse(offline[0]) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				Print("network " + Application.internetReachability);
			}
			foreach (string[] key in keys)
				if (int.Parse(key[0]) == s_frame)
				{
					Print("key " + key[1]);
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key[1]));
				}
			foreach (string[] tap in taps)
				if (int.Parse(tap[0]) == s_frame)
					tapped = Tap(tap[1]);
			foreach (string[] click in clicks)
				if (int.Parse(click[0]) == s_frame && s_screen)
				{
					// As NGUI's button message: the handler on the screen, with the button's object.
					Print("click " + click[1]);
					clicked = s_frame;
					Component button = click.Length > 2 ? s_screen.GetUI(click[2]) : null;
					s_screen.gameObject.SendMessage(click[1], button ? button.gameObject : null);
				}
			// Once the lobby's requests are answered (none outstanding, and for two frames no reply handed out and no
			// request sent), the match: what the game scene leaves, then the result scene.
			NetworkLibrary.CNetSocket game = CSingleton<CNetClient>.Instance.m_ClientGame;
			quiet = Application.loadedLevelName == CDefine.LOBBY_SCENE_NAME && game.ExistLastPacket() && game._fMoveTime < Time.time && s_lastRequest < s_frame - 1 ? quiet + 1 : 0;
			if (match != null && quiet >= 2)
			{
				LeaveTheMatch(match);
				match = null;
				Application.LoadLevel(CDefine.sceneResult);
			}
			FrameDriver.Step(FRAME);
			for (; pages < Application.openedURLs.Count; pages++)
				Print("open " + Application.openedURLs[pages]);
			// The page the web view is given (an event's, the notice's), each time it changes.
			CNoticeControl notice = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
			if (notice.m_strWebViewURL != webView)
				Print("web view " + ((webView = notice.m_strWebViewURL) == string.Empty ? "closed" : webView));
			// Each system message the frame put on screen (the item feed's among them).
			foreach (CSystemMessageControl.CMessage message in ((CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL)).m_lstMessage)
				if (messages.Add(message))
					Print("message " + message.m_strMessage);
			// Each popup the frame hung on the anchor, with what its labels say once the frame filled it.
			Component anchor = s_screen ? s_screen.GetUI("Anchor") : null;
			// What a tap left on the popup it was on, while that stays.
			for (Transform t = tapped; t && anchor; t = t.parent)
				if (t.parent == anchor.transform && shown.Contains(t.gameObject))
					Print("popup " + t.name + Labels(t, null));
			tapped = null;
			foreach (Transform popup in anchor ? anchor.GetComponentsInChildren<Transform>() : new Transform[0])
				if (popup.parent == anchor.transform && shown.Add(popup.gameObject))
				{
					Print("popup " + popup.name + Labels(popup, null));
					if (popup.name.StartsWith("popup_lotto_result"))
						PrintCard();
				}
			s_screenLine = s_screen ? "screen " + s_screen.name + Labels(s_screen.transform, anchor ? anchor.transform : null) : null;
			foreach (GameObject go in s_hidden)
				if (s_screenLine != null && go && go.activeInHierarchy)
					s_screenLine += "; " + go.name + " shown";
			// What a click on the screen showed there.
			if (clicked == s_frame && s_screenLine != null)
				Print(s_screenLine);
			Thread.Sleep(10);
		}
		s_frame--;
		Print(Application.quitRequested ? "quit" : "end of the frames, in scene " + Application.loadedLevelName);
		CUserInfo player = CSingleton<CClient>.Instance.m_Player.m_Info;
		CUnitControl units = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		Print("player level " + units.ExpToLevel(player.exp) + ", exp " + player.exp + ", life " + player.life + ", gold " + player.gold +
			", cash " + player.cash + ", honour " + player.honor + ", items " + player.ItemListTemp.Count);
		if (s_screenLine != null)
			Print(s_screenLine);
		return 0;
	}

	// As NGUI's input on a tap: OnClick to the active object of that name (its button message calls its target, a
	// checkbox toggles); "<list>=<item>" picks the item of a popup list, as a tap on the opened list's item does, and
	// "<label>=<text>" types the text into the input field that shows on the label.
	static Transform Tap(string name)
	{
		Print("tap " + name);
		string[] choice = name.Split('=');
		GameObject go = GameObject.Find(choice[0]);
		UIPopupList list = go ? go.GetComponent<UIPopupList>() : null;
		UILabel input = go ? go.GetComponent<UILabel>() : null;
		if (!go)
			Print("no active " + choice[0]);
		else if (choice.Length == 1)
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		else if (list && list.items.Contains(choice[1]))
			list.value = choice[1];
		else if (!list && input)
			input.text = choice[1];
		else
			Print("no item " + choice[1] + " in " + choice[0]);
		return go ? go.transform : null;
	}

	// Each shown label under the object and not under the anchor (a popup's, for a screen), with its text.
	static string Labels(Transform t, Transform anchor)
	{
		string line = string.Empty;
		foreach (UILabel label in t.GetComponentsInChildren<UILabel>())
		{
			Transform p = label.transform;
			while (p != null && p != anchor)
				p = p.parent;
			if (p == null && label.text != string.Empty)
				line += "; " + label.name + " = " + label.text.Replace("\n", "\\n");
		}
		return line;
	}

	// A scene: its screen over its root's widgets; the screen wakes once the scene's content is in place.
	static void Fill(string scene)
	{
		if (s_screenLine != null)
			Print(s_screenLine);
		s_screenLine = null;
		s_hidden.Clear();
		Print("scene " + scene);
		Type type;
		if (!s_screens.TryGetValue(scene, out type))
		{
			Print("no screen for " + scene + " in this code" + (scene == CDefine.sceneGame ? "; its map " + CSingleton<CClient>.Instance.roomInfo.roomIndex : ""));
			return;
		}
		GameObject root = new GameObject(type.Name);
		root.SetActive(false);
		root.AddComponent<UIRoot>();   // a language change re-labels the scene
		foreach (KeyValuePair<string, Type> widget in s_widgets)
		{
			GameObject go = new GameObject(widget.Key);
			go.transform.parent = root.transform;
			if (widget.Value != typeof(Transform))
				go.AddComponent(widget.Value);
		}
		if (scene == CDefine.ksRewardFileName)
			FillReward(root);
		if (scene == CDefine.sceneResult)
			FillResult(root);
		if (scene == CDefine.LOBBY_SCENE_NAME)
			FillLobby(root);
		// The terms the patch scene asks the player to accept: unticked until tapped.
		if (scene == CDefine.PATCH_SCENE_NAME)
			foreach (string name in new[] { "terms_Checkbox", "users_Checkbox" })
				Widget<UICheckbox>(root, name).isChecked = false;
		s_screen = (CUI)root.AddComponent(type);
		s_screen.m_goUIRoot = root;
		s_screen.sceneName = scene;
		root.SetActive(true);
	}

	static T Widget<T>(GameObject parent, string name) where T : Component
	{
		Transform found = parent.transform.Find(name);
		GameObject go = found != null ? found.gameObject : new GameObject(name);
		go.transform.parent = parent.transform;
		T widget = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (widget is UILabel label)
			label.font = (UIFont)Resources.Load("Fonts/SAF_B", typeof(UIFont));   // the font English keeps
		return widget;
	}

	// Started at the reward scene, the host also does what the lobby would have: the session entered, the gacha chosen.
	static void LeaveLobbyForTheGacha()
	{
		CSingleton<CNetClient>.Instance.m_ClientGame.SendC_GS_MAIN_ENTER(false);
		CSingleton<CGlobalUI>.Instance.m_RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_GACHA;
	}

	// What the game scene leaves for the result scene: the map played (as the lobby's room sets it), the match's outcome
	// and the monsters hunted.
	static void LeaveTheMatch(string[] match)
	{
		CClient client = CSingleton<CClient>.Instance;
		stMapInfo map = ((CMapControl)client.Control(CControl.EControlID.CI_MAP_CONTROL)).GetMapInfo(int.Parse(match[0]));
		client.mCurrentZone.roomIndex = map.mapIndex;
		client.mCurrentZone.SetMapType(map.type, map.roomAlligment, false);
		client.mCurrentZone.mWin = match[1] == "1";
		client.mCurrentZone.mRating = int.Parse(match[2]);
		client.m_Player.m_Info.GetMainPlayer().nKill = int.Parse(match[3]);
		CSingleton<CGlobalUI>.Instance.mQuestMonsterProgress[0] = int.Parse(match[3]);
	}

	// The result scene: the rewards' and the bar's labels, the bar, the rank and rewards that tween in (the rank's or the
	// honour's tween tells when it ends), the help line and the new quest mark shown at the end.
	static void FillResult(GameObject root)
	{
		foreach (string name in new[] { "txt_Lv", "txt_exp_num", "txt_Lv_count", "number_kill", "number_reward_exp", "number_reward_gold",
			"number_pvp_victory", "number_pvp_base", "number_honor_point", "number_pvp_win" })
			Widget<UILabel>(root, name);
		Widget<UISprite>(root, "uisprite_exp_bar");
		Widget<UISprite>(root, "result_rank");
		foreach (string[] tween in new[] { new[] { "result_rank", "FinishRankAni" }, new[] { "reward_honor_set", "FinishRankAni" }, new[] { "reward_gold", "FinishGoldAni" } })
			Widget<TweenScale>(root, tween[0]).callWhenFinished = tween[1];
		foreach (string name in new[] { "reward_honor_set", "reward_gold", "txt_help", "new_quest" })
			Hide(root, name);
	}

	// The lobby scene: the player's name, the header's counters and life countdown, the lottery's countdown and buttons,
	// the character's stats a touch shows and the new quest mark (both hidden until shown).
	static void FillLobby(GameObject root)
	{
		foreach (string name in new[] { "txt_player_name", "life_count", "gold_count", "cash_count", "honor_count", "txt_player_ATT_num",
			"txt_player_DEF_num", "time_count", "Label_date" })
			Widget<UILabel>(root, name);
		Widget<UIButton>(root, "Btt_gacha");
		foreach (string name in new[] { "Btt_gacha", "Btt_inventory" })
			Widget<UIButtonMessage>(root, name);
		GameObject info = Widget<Transform>(root, "character_info").gameObject;
		foreach (string name in new[] { "playHP", "txt_character_info_attack", "txt_character_info_defence", "playAim", "playCri", "playCriDamage",
			"playDamageReduce", "playResult", "playPVP_Rate", "txt_honor", "playNextHonor", "playNowHonor", "txt_skill_info_fire", "txt_skill_info_holy",
			"txt_skill_info_light", "txt_skill_info_fire_value", "txt_skill_info_holy_value", "txt_skill_info_light_value" })
			Widget<UILabel>(info, name);
		foreach (string name in new[] { "skill_info_earring", "skill_info_amulet", "skill_info_rings" })
			Widget<UISprite>(info, name);
		foreach (string name in new[] { "character_info", "on_time", "new_quest" })
			Hide(root, name);
	}

	// An object the scene starts hidden.
	static void Hide(GameObject root, string name)
	{
		GameObject go = Widget<Transform>(root, name).gameObject;
		go.SetActive(false);
		s_hidden.Add(go);
	}

	// The reward scene: the reels' panels and grids, the board's arrows and booms, the reset button.
	static void FillReward(GameObject root)
	{
		for (int i = 1; i <= 3; i++)
			Widget<UIGrid>(Widget<UIPanel>(root, "itempack0" + i).gameObject, "itempack" + i + "_grid").cellHeight = 235;
		foreach (string[] names in new[] { CRewardUI.cfObjBoardInfos, CRewardUI.cfObjBoomInfos })
			foreach (string name in names)
				Widget<Transform>(root, name);
		Widget<BoxCollider>(root, "Btt_reset_now_00");
	}

	// The card the roulette stopped on, as the board shows it.
	static void PrintCard()
	{
		foreach (int slot in new[] { CRewardUI.ARROW_CENTER_INDEX, CRewardUI.ARROW_RIGHT_INDEX, CRewardUI.ARROW_BOTTOM_INDEX })
			if (s_screen.GetActiveUI("Background-sel" + slot))
				Print("card " + s_screen.GetUISpriteName("image_item" + slot));
	}
}
