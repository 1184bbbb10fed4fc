// The start: does Unity's part. Sets the paths, starts the game server stand-in (or takes WZLZ_SERVER), registers
// the two scenes, loads the launch scene and runs the player loop, reading commands from standard input:
//   tree [path]          the active objects under path (all roots without one), with the text of their labels
//   click <path> [Method] a tap (the messages OnPress(true), OnPress(false), OnClick) on that object, or a call of Method as the button wired to it
//   wait <seconds>       runs the frames for that much game time
//   drag <path> <dx> <dy> a drag on that object by so many pixels (OnPress(true), OnDragStart, OnDrag(delta), OnDragEnd, OnPress(false))
//   type <path> <text>   the keyboard: sets the text (one word) of that input field or of the label showing it, or picks that item of a popup list
// A path part "name#N" names the N-th active child of that name (e.g. the second item of a list).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const int FramesAfterCommand = 3;

	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("WZLZ_DATA");
		if (string.IsNullOrEmpty(data))
		{
			data = FindSrc(AppContext.BaseDirectory) ?? FindSrc(Directory.GetCurrentDirectory());
		}
		string persistent = Environment.GetEnvironmentVariable("WZLZ_PERSISTENT");
		if (string.IsNullOrEmpty(persistent))
		{
			persistent = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		}
		Engine.SetPaths(data, persistent);

		string server = Environment.GetEnvironmentVariable("WZLZ_SERVER");
		bool ownServer = string.IsNullOrEmpty(server);
		if (ownServer)
		{
			server = GameServer.Server.Start();
		}
		PointAt(server);

		Scenes.RegisterAll();
		// The launch scene comes up and starts loading the game scene; `wait` lets the load go on.
		SceneManager.LoadScene(Scenes.Launch);
		Engine.RunFrame();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				continue;
			}
			// Object names hold spaces ("UI Root (2D)"): the path is the rest of the line, less a last
			// word that names a method when the whole rest names no object.
			string rest = line.Trim().Substring(parts[0].Length).Trim();
			if (parts[0] == "tree")
			{
				Tree(rest.Length > 0 ? rest : null);
			}
			else if (parts[0] == "click" && parts.Length > 1)
			{
				int last = rest.LastIndexOf(' ');
				if (Find(rest) != null || last < 0)
				{
					Click(rest, null);
				}
				else
				{
					Click(rest.Substring(0, last), rest.Substring(last + 1));
				}
			}
			else if (parts[0] == "drag" && parts.Length > 3)
			{
				// The path, then the two last words: the move in x and in y.
				int y = rest.LastIndexOf(' ');
				int x = rest.LastIndexOf(' ', y - 1);
				System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;
				Drag(rest.Substring(0, x), new Vector2(float.Parse(rest.Substring(x + 1, y - x - 1), c), float.Parse(rest.Substring(y + 1), c)));
			}
			else if (parts[0] == "wait" && parts.Length > 1)
			{
				Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (parts[0] == "type" && parts.Length > 2)
			{
				// The path, then the last word: the text the keyboard enters into that input field, or into
				// the label that shows an input's text (the dialogs read their input's label), or the item
				// tapped in that popup list.
				int last = rest.LastIndexOf(' ');
				GameObject go = Find(rest.Substring(0, last));
				// Looked up without adding one to a blank placeholder.
				UIInput[] input = go != null ? go.GetComponents<UIInput>() : new UIInput[0];
				UILabel[] label = go != null ? go.GetComponents<UILabel>() : new UILabel[0];
				UIPopupList[] list = go != null ? go.GetComponents<UIPopupList>() : new UIPopupList[0];
				if (input.Length > 0)
				{
					input[0].value = rest.Substring(last + 1);
				}
				else if (list.Length > 0)
				{
					if (list[0].items.Contains(rest.Substring(last + 1)))
					{
						list[0].value = rest.Substring(last + 1);
					}
					else
					{
						Console.WriteLine("no item " + rest.Substring(last + 1) + " in " + rest.Substring(0, last));
					}
				}
				else if (label.Length > 0)
				{
					label[0].text = rest.Substring(last + 1);
				}
				else
				{
					Console.WriteLine("no input field " + rest.Substring(0, last));
					continue;
				}
			}
			else
			{
				Console.WriteLine("commands: tree [path] | click <path> [Method] | drag <path> <dx> <dy> | type <path> <text> | wait <seconds>");
				continue;
			}
			for (int i = 0; i < FramesAfterCommand; i++)
			{
				Engine.RunFrame();
			}
		}

		if (ownServer)
		{
			GameServer.Server.Stop();
		}
		return 0;
	}

	// The game talks to that server, whichever of its addresses the debug panel picks, and downloads its
	// stage layouts from it; no run calls the addresses that ApiDefine names.
	public static void PointAt(string server)
	{
		ApiDefine.TestUrl = server;
		ApiDefine.OfficialUrl = server;
		ApiDefine.url = server;
		ApiDefine.StageConfigUrl = server + "/stageconfig/stageconfig/";
		ApiDefine.ResetUrl();
	}

	// The src/ folder of the repository above the given folder.
	public static string FindSrc(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
		{
			if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj")))
			{
				return Path.Combine(d.FullName, "src");
			}
		}
		return null;
	}

	// An active object as GameObject.Find finds it, where a part "name#N" names the N-th active child of
	// that name (the items of a list are clones of one name).
	static GameObject Find(string path)
	{
		int hash = path.IndexOf('#');
		int slash = path.LastIndexOf('/', hash < 0 ? 0 : hash);
		if (hash < 0 || slash < 0)
		{
			return GameObject.Find(path);
		}
		int end = path.IndexOf('/', hash);
		GameObject parent = GameObject.Find(path.Substring(0, slash));
		string name = path.Substring(slash + 1, hash - slash - 1);
		int n;
		if (parent == null || !int.TryParse(path.Substring(hash + 1, (end < 0 ? path.Length : end) - hash - 1), out n))
		{
			return null;
		}
		foreach (Transform child in parent.transform)
		{
			if (child.name == name && child.gameObject.activeInHierarchy && --n == 0)
			{
				Transform t = end < 0 ? child : child.Find(path.Substring(end + 1));
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
		}
		return null;
	}

	static void Tree(string path)
	{
		if (path == null)
		{
			foreach (GameObject root in Engine.Roots())
			{
				Print(root.transform, 0);
			}
			return;
		}
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("no active object " + path);
			return;
		}
		Print(go.transform, 0);
	}

	static void Print(Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		string line = new string(' ', depth * 2) + t.name;
		// Looked up without adding one to a blank placeholder.
		UILabel[] labels = t.GetComponents<UILabel>();
		if (labels.Length > 0)
		{
			line += " \"" + labels[0].text + "\"";
		}
		Console.WriteLine(line);
		foreach (Transform child in t)
		{
			Print(child, depth + 1);
		}
	}

	// A drag as NGUI's camera sends it to the pressed object: the press, the start, the move, the end, the release.
	static void Drag(string path, Vector2 delta)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("no active object " + path);
			return;
		}
		UICamera.lastWorldPosition = go.transform.position;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	// Without a method: the tap (OnPress(true), OnPress(false), OnClick) on the object. With one: the first component, on the object or
	// above it, that has the method (the handler the scene wires the button to), given the object when it
	// takes a GameObject.
	static void Click(string path, string method)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("no active object " + path);
			return;
		}
		// Where the touch hit, for the handlers that read it.
		UICamera.lastWorldPosition = go.transform.position;
		if (method == null)
		{
			// A tap as NGUI's camera sends it: the press, the release, then the click.
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			{
				for (Type type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name != method || ps.Length > 1 || (ps.Length == 1 && ps[0].ParameterType != typeof(GameObject)))
						{
							continue;
						}
						try
						{
							m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 1 ? new object[] { go } : null, null);
						}
						catch (Exception e)
						{
							Debug.LogException(e);
						}
						return;
					}
				}
			}
		}
		Console.WriteLine("no method " + method + " on " + path + " or above it");
	}
}

// The scenes that Unity would load from files, built in code: the objects, their components and the
// references between them, under the names the code finds them by ("UI Root (2D)/Camera/Anchor/Panel/...");
// the engine stand-in fills the remaining references with blank placeholders.
public static class Scenes
{
	public const string Launch = "LaunchScene";
	public const string Game = "WZLZGameScene";

	public static void RegisterAll()
	{
		SceneManager.Register(Launch, BuildLaunch);
		SceneManager.Register(Game, BuildGame);
	}

	static GameObject Node(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	// A toggle of a radio group (the scene's group number).
	static UIToggle Toggle(GameObject parent, string name, int group)
	{
		UIToggle toggle = Child<UIToggle>(parent, name);
		toggle.group = group;
		return toggle;
	}

	// The NGUI root of a scene: "UI Root (2D)/Camera/Anchor/Panel"; returns the panel.
	static GameObject UIRootPanel()
	{
		GameObject root = Node(null, "UI Root (2D)");
		root.AddComponent<UIRoot>();
		GameObject camera = Node(root, "Camera");
		camera.AddComponent<UICamera>();
		GameObject panel = Node(Node(camera, "Anchor"), "Panel");
		panel.AddComponent<UIPanel>();
		return panel;
	}

	static AudioClip[] Clips(params string[] names)
	{
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			clips[i] = new AudioClip();
			clips[i].name = names[i];
		}
		return clips;
	}

	static void BuildLaunch()
	{
		Child<LaunchSceneController>(UIRootPanel(), "LaunchScene");
	}

	static void BuildGame()
	{
		GameObject panel = UIRootPanel();
		GameObject root = panel.transform.root.gameObject;

		// The scene manager and its screens, shown one at a time through the scene stack.
		WZLZSceneManager manager = panel.AddComponent<WZLZSceneManager>();
		LoginSceneController login = Child<LoginSceneController>(panel, "LoginScene");
		manager.goLoginScene = login.gameObject;
		// Its two dialogs are prefabs (assets, not objects of the scene).
		login.goDlgChangePlayerInfo = Engine.Prefab("goDlgChangePlayerInfo");
		login.prefabDlgDataChoose = Engine.Prefab("prefabDlgDataChoose");
		// Its two toggles, one group, choose the side whose data is kept.
		DialogBindingDataChoose choose = login.prefabDlgDataChoose.AddComponent<DialogBindingDataChoose>();
		Toggle(login.prefabDlgDataChoose, "ToggleLocal", 1).onChange.Add(new EventDelegate(choose.ToggleLocal));
		Toggle(login.prefabDlgDataChoose, "ToggleServer", 1).onChange.Add(new EventDelegate(choose.ToggleServer));
		// The debug panel that the login screen opens after its taps: the tester, its menu and the storage toggles (one group).
		LoginSceneTester tester = Child<LoginSceneTester>(login.gameObject, "NodeDebug");
		login.goNodeDebug = tester.gameObject;
		tester.goDebugMenu = Node(tester.gameObject, "DebugMenu");
		tester.ToggleLocal = Toggle(tester.goDebugMenu, "ToggleLocal", 2);
		tester.ToggleLocal.onChange.Add(new EventDelegate(tester.OnToggleLocal));
		tester.ToggleServer = Toggle(tester.goDebugMenu, "ToggleServer", 2);
		tester.ToggleServer.onChange.Add(new EventDelegate(tester.OnToggleServer));
		tester.ToggleForceLocal = Toggle(tester.goDebugMenu, "ToggleForceLocal", 2);
		tester.ToggleForceLocal.onChange.Add(new EventDelegate(tester.OnToggleForceLocal));
		// Its two server switches, another group.
		Toggle(tester.goDebugMenu, "ToggleTestServerUrl", 3).onChange.Add(new EventDelegate(tester.OnToggleTestServerUrl));
		Toggle(tester.goDebugMenu, "ToggleOfficialServerUrl", 3).onChange.Add(new EventDelegate(tester.OnToggleOfficialServerUrl));
		PlayerMapSceneControllerNew map = Child<PlayerMapSceneControllerNew>(panel, "PlayerMapSceneNew");
		StagePlayerAvatarManager avatars = map.gameObject.AddComponent<StagePlayerAvatarManager>();
		map._hudInfo = Child<UIHudInfo>(map.gameObject, "NodeHudInfo");
		// The big map: a chapter prefab for each open chapter and the next one, each with its stages'
		// positions under "NodeLevelPos", and an earth face for each.
		map._bigMap = Child<BigMap>(map.gameObject, "BigMap");
		map._bigMap.stagePlayerAvatarManager = avatars;
		// The map scrolls sideways (a clipped panel); its chapter node centres the nearest chapter when a drag ends.
		map._bigMap.scrollView = map._bigMap.gameObject.AddComponent<UIScrollView>();
		map._bigMap.scrollView.movement = UIScrollView.Movement.Horizontal;
		map._bigMap.gameObject.AddComponent<UIPanel>();
		map._bigMap._uiCenter = Child<UICenterOnChild>(map._bigMap.gameObject, "goChapterNode");
		map._bigMap.goChapterNode = map._bigMap._uiCenter.gameObject;
		map._bigMap._lstPrefabChapter = new List<GameObject>();
		map._bigMap._lstBgEarth = new List<Texture2D>();
		for (int chapter = 1; chapter <= WZLZDefine.MaxChapter + 1; chapter++)
		{
			GameObject prefab = Engine.Prefab("Chapter" + chapter);
			// Its background takes the drags that scroll the map.
			prefab.AddComponent<SceneMapChapter>().goBGCollider = Child<UIDragScrollView>(prefab, "goBGCollider").gameObject;
			GameObject levelPos = Node(prefab, "NodeLevelPos");
			for (int i = 1; i <= WZLZDefine.ChapterLevelCount; i++)
			{
				Node(levelPos, "Level" + i).transform.localPosition = new Vector3(100 * i, 0, 0);
			}
			map._bigMap._lstPrefabChapter.Add(prefab);
			map._bigMap._lstBgEarth.Add(new Texture2D());
		}
		// The settings panel's language list, in the order the handler reads it: Chinese, English, Traditional Chinese.
		map.popupListLanguager = Child<UIPopupList>(map.gameObject, "PopupListLanguage");
		map.popupListLanguager.items = new List<string> { "中文", "English", "繁體中文" };
		map.popupListLanguager.onChange.Add(new EventDelegate(map.OnLanguageSwitch));
		// The debug game speed list beside it, in the order the handler reads it: 1, 1.5, 2 and 3 times.
		map.nodeGameSpeed = Node(map.gameObject, "nodeGameSpeed");
		map.popupListSpeed = Child<UIPopupList>(map.nodeGameSpeed, "PopupListSpeed");
		map.popupListSpeed.items = new List<string> { "x1", "x1.5", "x2", "x3" };
		map.popupListSpeed.onChange.Add(new EventDelegate(map.OnGameSpeedSwitch));
		// Its hide-guides switch.
		Child<UIToggle>(map.gameObject, "ToggleHideGuide").onChange.Add(new EventDelegate(map.OnHideGuide));
		// The debug menu's toggles: stage layouts from the local files or from the web (one group), and the log overlay.
		map.goNodeDebugMenu = Node(map.gameObject, "goNodeDebugMenu");
		Toggle(map.goNodeDebugMenu, "ToggleLocalConfig", 4).onChange.Add(new EventDelegate(map.OnToggleChangeToLocalConfig));
		Toggle(map.goNodeDebugMenu, "ToggleWebConfig", 4).onChange.Add(new EventDelegate(map.OnToggleChangeToWebConfig));
		Child<UIToggle>(map.goNodeDebugMenu, "ToggleShowLog").onChange.Add(new EventDelegate(map.OnShowLogToggleChange));
		// The KGF log overlay, which the login screen hides and shows in debug mode.
		login.goKGFDebug = Node(root, "NodeKGFDebug");
		map.goKGFDebug = login.goKGFDebug;
		manager.goPlayerMapScene = map.gameObject;
		WZLZGameSceneController game = Child<WZLZGameSceneController>(panel, "GameScene");
		// The path drawer sits beside the controller, which it finds on its own object.
		game.gameObject.AddComponent<MovePathManager>();
		// The goal panel's four mission slots (each shaken by its animator) and the four places the goals start from.
		game.stageGoalsPanel = Child<UIStageGoalPanel>(game.gameObject, "stageGoalsPanel");
		game.stageGoalsPanel.goMissionBgList = new List<GameObject>();
		game.stageGoalsPanel.golstStartPosList = new List<Transform>();
		for (int i = 1; i <= 4; i++)
		{
			game.stageGoalsPanel.goMissionBgList.Add(Child<Animator>(game.stageGoalsPanel.gameObject, "MissionBg" + i).gameObject);
			game.stageGoalsPanel.golstStartPosList.Add(Node(game.stageGoalsPanel.gameObject, "StartPos" + i).transform);
		}
		Node(game.gameObject, "NodeBoard");
		game.goEffectNode = Node(game.gameObject, "NodeEffect");
		// The in-game menu (settings), hidden until its button shows it.
		GameObject inGameMenu = Node(game.gameObject, "InGameMenu");
		inGameMenu.AddComponent<UIPopup>();
		inGameMenu.AddComponent<WuZiLianZhu.InGameMenu>();
		inGameMenu.SetActive(false);
		// The screen's menu button opens it; its two operation toggles, one group, tell it when they change.
		WuZiLianZhu.InGameMenu menu = inGameMenu.GetComponent<WuZiLianZhu.InGameMenu>();
		menu._contrller = game;
		Child<UIButton>(game.gameObject, "btnMenu").onClick.Add(new EventDelegate(menu.Show));
		menu.toggleOptionDoubleCheck = Toggle(inGameMenu, "toggleOptionDoubleCheck", 5);
		menu.toggleOptionDoubleCheck.onChange.Add(new EventDelegate(menu.OnToggleChangeToDoubleCheck));
		menu.toggleOptionOnClick = Toggle(inGameMenu, "toggleOptionOnClick", 5);
		menu.toggleOptionOnClick.onChange.Add(new EventDelegate(menu.OnToggleOneClick));
		manager.goGameScene = game.gameObject;
		GameObject commonUI = Node(panel, "NodeCommonUI");
		manager.dialogNetworkAlert = Child<DialogNetworkAlert>(commonUI, "DialogNetworkAlert");
		manager.dialogNetworkAlert.gameObject.SetActive(false);

		// The managers the scene holds (each reached through a static instance set in its Awake), with the
		// components they fetch from their own object.
		Child<AppEvents>(root, "AppEvents").dialogParent = commonUI;
		WZLZSpriteFactory factory = Child<WZLZSpriteFactory>(root, "WZLZSpriteFactory");
		// The prologue plays from its own Awake: nothing asks its prefab for the component.
		factory.prefabDialogPrologue = Engine.Prefab("prefabDialogPrologue");
		factory.prefabDialogPrologue.AddComponent<DialogPrologue>();
		// The stage-start dialog's difficulty buttons pulse with a scale tween each (abstract UITweener fields).
		factory.prefabDialogStageStart = Engine.Prefab("prefabDialogStageStart");
		DialogStageStart stageStart = factory.prefabDialogStageStart.AddComponent<DialogStageStart>();
		stageStart.tweenNormal = Child<TweenScale>(factory.prefabDialogStageStart, "tweenNormal");
		stageStart.tweenHard = Child<TweenScale>(factory.prefabDialogStageStart, "tweenHard");
		stageStart.tweenSuperHard = Child<TweenScale>(factory.prefabDialogStageStart, "tweenSuperHard");
		// The achievement-complete dialog's new badge pops in with a scale tween (it asks for the abstract UITweener).
		factory.prefabDialogAchievementComplete = Engine.Prefab("prefabDialogAchievementComplete");
		factory.prefabDialogAchievementComplete.AddComponent<DialogAchievementComplete>().goNewBadge =
			Child<TweenScale>(factory.prefabDialogAchievementComplete, "goNewBadge").gameObject;
		// The player-info dialog's logout button, hidden until Show turns it on.
		factory.prefabDialogPlayerInfo = Engine.Prefab("prefabDialogPlayerInfo");
		DialogPlayerInfo playerInfo = factory.prefabDialogPlayerInfo.AddComponent<DialogPlayerInfo>();
		playerInfo.goBtnQuit = Node(factory.prefabDialogPlayerInfo, "goBtnQuit");
		playerInfo.goBtnQuit.SetActive(false);
		// The factory's other references are prefabs, atlases and fonts too: assets, not objects of the scene.
		foreach (FieldInfo f in typeof(WZLZSpriteFactory).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(factory) != null)
			{
				continue;
			}
			if (f.FieldType == typeof(GameObject))
			{
				f.SetValue(factory, Engine.Prefab(f.Name));
			}
			else if (typeof(Component).IsAssignableFrom(f.FieldType))
			{
				f.SetValue(factory, Engine.Prefab(f.Name).AddComponent(f.FieldType));
			}
		}
		// The music manager's looping source and the clips the scene gives both managers, by the names the code plays.
		BackGroundMusicManager music = Child<BackGroundMusicManager>(root, "BackGroundMusicManager");
		music.gameObject.AddComponent<AudioSource>().loop = true;
		music.bgMusics = Clips("MapBGSong", "GameBgSong");
		Child<SoundEffectManager>(root, "SoundEffectManager").soundEffects = Clips("AddScore", "Bubble", "Bubble2", "BubbleLight",
			"CrossOver", "Energy", "Explosion01", "Fail", "Gain", "Hint", "Ink", "PageTurn", "Plop", "Release", "Spark", "Spring2",
			"Unreachable", "VoiceGameWin", "VoiceHappy", "VoiceLose", "Win", "EndlessModeStart", "last1", "last2", "last3", "last4", "last5");
		Child<WechatWrapper>(root, "WechatWrapper");
		Child<WeiboWrapper>(root, "WeiboWrapper");
		Child<ShareContentWrapper>(root, "ShareContentWrapper");
		Child<wzlzIAPManager>(root, "wzlzIAPManager");
		Child<AndroidIAP>(root, "AndroidIAP");
		Child<NetWorkErrorHandler>(root, "NetWorkErrorHandler");
		Child<WZLZAccountManager>(root, "WZLZAccountManager");
		Child<WZLZScreenBlock>(root, "WZLZScreenBlock");
		Child<GameLogicTimer>(root, "GameLogicTimer");
		Child<StreamingAssetsHelper>(root, "StreamingAssetsHelper");
		Child<UILoading>(panel, "UILoading");
	}
}
