// The host's part, which Unity plays for the game: sets the save folder, fills each scene the game loads with the
// screen that scene starts, loads the first scene and runs frames on the engine stand-in's frame driver, printing what
// the game logs, each scene load, each popup opened and each request sent. The scenes' art is not here: a scene is its
// screen over the few widgets the code looks up without a check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string USAGE = "options: --scene <name> --frames <n> | --seconds <s> --click <frame>:<handler>[:<button>] --data <folder>";
	// Game time of one frame.
	const float FRAME = 0.05f;

	// The screen class each scene starts; a scene whose screen is not in this code (the game, mission select,
	// inventory) stays empty.
	static readonly Dictionary<string, Type> s_screens = new Dictionary<string, Type>
	{
		{ CDefine.PATCH_SCENE_NAME, typeof(CPatchUI) },
		{ CDefine.APP_TITLESCENE, typeof(CTitleUI) },
		{ CDefine.LOBBY_SCENE_NAME, typeof(CMainUI) },
		{ CDefine.sceneResult, typeof(CResultUI) },
		{ CDefine.est, typeof(CRewardUI) },
	};

	// The widgets under each screen's root: the anchor popups hang on and the sprite the patch scene fades.
	static readonly Dictionary<string, Type> s_widgets = new Dictionary<string, Type>
	{
		{ "Anchor", typeof(Transform) },
		{ "company_logo", typeof(UISprite) },
	};

	static CUI s_screen;
	static int s_frame;

	// The host's own lines carry the frame they come in; the game's log lines are printed as the game writes them.
	static void Print(string line)
	{
		Console.WriteLine("[frame " + s_frame + "] " + line);
	}

	public static int Main(string[] args)
	{
		string scene = CDefine.PATCH_SCENE_NAME, data = Path.Combine(Path.GetTempPath(), "game-example");
		int frames = 400;
		List<string[]> clicks = new List<string[]>();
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
				case "--data": data = value; break;
				default: Console.Error.WriteLine(USAGE); return 1;
			}
		}

		Application.persistentDataPath = Path.GetFullPath(data);
		Directory.CreateDirectory(Application.persistentDataPath);
		Application.sceneLoader = Fill;
		NetworkLibrary.CNetSocket.onSend = sub => Print("request " + sub);
		if (scene != CDefine.PATCH_SCENE_NAME)
		{
			// Started past the patch and title scenes: the host does what they would have done (the boot's loads, the connect).
			((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).LoadFile();
			ReceiptFile.InitFilePath(Application.persistentDataPath);
			ReceiptFile.Load();
			CLocalization.Initialize();
			CSingleton<CNetClient>.Instance.strNickname = CLocalization.Get("script_name_guest", false);   // signed in as a guest
			CSingleton<CNetClient>.Instance.ConnectGameServer();
		}
		if (scene == CDefine.est)
			LeaveLobbyForTheGacha();
		Application.LoadLevel(scene);

		int popups = 0;
		for (s_frame = 1; s_frame <= frames && !Application.quitRequested; s_frame++)
		{
			foreach (string[] click in clicks)
				if (int.Parse(click[0]) == s_frame && s_screen)
				{
					// As NGUI's button message: the handler on the screen, with the button's object.
					Print("click " + click[1]);
					Component button = click.Length > 2 ? s_screen.GetUI(click[2]) : null;
					s_screen.gameObject.SendMessage(click[1], button ? button.gameObject : null);
				}
			FrameDriver.Step(FRAME);
			int count = s_screen ? s_screen.PopupUICount() : 0;
			if (count > popups)
				Print("popup " + s_screen.GetLastPopupUIName());
			if (count > popups && s_screen.GetLastPopupUIName().StartsWith("popup_lotto_result"))
				PrintCard();
			popups = count;
			Thread.Sleep(10);
		}
		s_frame--;
		Print(Application.quitRequested ? "quit" : "end of the frames, in scene " + Application.loadedLevelName);
		return 0;
	}

	// A scene: its screen over its root's widgets; the screen wakes once the scene's content is in place.
	static void Fill(string scene)
	{
		Print("scene " + scene);
		Type type;
		if (!s_screens.TryGetValue(scene, out type))
		{
			Print("no screen for " + scene + " in this code");
			return;
		}
		GameObject root = new GameObject(type.Name);
		root.SetActive(false);
		foreach (KeyValuePair<string, Type> widget in s_widgets)
		{
			GameObject go = new GameObject(widget.Key);
			go.transform.parent = root.transform;
			if (widget.Value != typeof(Transform))
				go.AddComponent(widget.Value);
		}
		if (scene == CDefine.est)
			FillReward(root);
		if (scene == CDefine.LOBBY_SCENE_NAME)
			FillLobby();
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
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// Started at the reward scene, the host also does what the lobby would have: the session entered, the gacha chosen.
	static void LeaveLobbyForTheGacha()
	{
		CSingleton<CNetClient>.Instance.m_ClientGame.SendC_GS_MAIN_ENTER(false);
		CSingleton<CGlobalUI>.Instance.m_RewardType = CGlobalUI.E_REWARD_TYPE.REWARD_GACHA;
	}

	// The lobby: on the prefabs it clones, the player models' animator and controller and the pets' animator.
	static void FillLobby()
	{
		foreach (string path in new[] { "Prefabs/Player/cr_woman", "Prefabs/Player/cr" })
		{
			GameObject model = (GameObject)ResourceSwitcher.Load(path, typeof(GameObject));
			if (!model.GetComponent<CAnimatorUser>())
				model.AddComponent<CAnimatorUser>();
			if (!model.GetComponent<CharacterController>())
				model.AddComponent<CharacterController>();
		}
		foreach (string path in new[] { "Prefabs/Pet/pet_01", "Prefabs/Pet/pet_02" })
		{
			GameObject pet = (GameObject)ResourceSwitcher.Load(path, typeof(GameObject));
			if (!pet.GetComponent<CAnimatorPet>())
				pet.AddComponent<CAnimatorPet>();
		}
	}

	// The reward scene: the reels' panels and grids, the board's arrows and booms, the reset button; on the prefabs
	// it clones, the card's images and highlight, the shuffle cover's backdrop, and the reel and roulette sounds.
	static void FillReward(GameObject root)
	{
		for (int i = 1; i <= 3; i++)
			Widget<UIGrid>(Widget<UIPanel>(root, "itempack0" + i).gameObject, "itempack" + i + "_grid").cellHeight = 235;
		foreach (string[] names in new[] { CRewardUI.cfObjBoardInfos, CRewardUI.cfObjBoomInfos })
			foreach (string name in names)
				Widget<Transform>(root, name);
		Widget<BoxCollider>(root, "Btt_reset_now_00");
		GameObject card = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
		foreach (string name in new[] { "image_item", "image_rune", "image_grade" })
			Widget<UISprite>(card, name);
		Widget<Transform>(card, "Background-sel");
		Widget<UISprite>((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_set_empty"), "black_bg");
		foreach (string sound in new[] { "fx_reel", "fx_roulette" })
			((GameObject)ResourceSwitcher.Load("Prefabs/zSound/" + sound)).AddComponent<AudioSource>();
	}

	// The card the roulette stopped on, as the board shows it.
	static void PrintCard()
	{
		foreach (int slot in new[] { CRewardUI.ARROW_CENTER_INDEX, CRewardUI.ARROW_RIGHT_INDEX, CRewardUI.ARROW_BOTTOM_INDEX })
			if (s_screen.GetActiveUI("Background-sel" + slot))
				Print("card " + s_screen.GetUISpriteName("image_item" + slot));
	}
}
