// The start: does Unity's part. Sets the paths, starts the game server stand-in (or takes WZLZ_SERVER), registers
// the two scenes, loads the launch scene and runs the player loop, reading commands from standard input:
//   tree [path]          the active objects under path (all roots without one), with the text of their labels
//   click <path> [Method] a tap (the message OnClick) on that object, or a call of Method as the button wired to it
//   wait <seconds>       runs the frames for that much game time
using System;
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
		ApiDefine.url = server;
		ApiDefine.ResetUrl();

		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.Launch);
		Engine.Run(2f);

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
				if (GameObject.Find(rest) != null || last < 0)
				{
					Click(rest, null);
				}
				else
				{
					Click(rest.Substring(0, last), rest.Substring(last + 1));
				}
			}
			else if (parts[0] == "wait" && parts.Length > 1)
			{
				Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				Console.WriteLine("commands: tree [path] | click <path> [Method] | wait <seconds>");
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

	// The src/ folder of the repository above the given folder.
	static string FindSrc(string dir)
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
		GameObject go = GameObject.Find(path);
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
		Component label = t.GetComponent("UILabel");
		if (label != null)
		{
			PropertyInfo text = label.GetType().GetProperty("text");
			if (text != null)
			{
				line += " \"" + text.GetValue(label) + "\"";
			}
		}
		Console.WriteLine(line);
		foreach (Transform child in t)
		{
			Print(child, depth + 1);
		}
	}

	// Without a method: the tap (OnClick) on the object. With one: the first component, on the object or
	// above it, that has the method (the handler the scene wires the button to), given the object when it
	// takes a GameObject.
	static void Click(string path, string method)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			Console.WriteLine("no active object " + path);
			return;
		}
		// Where the touch hit, for the handlers that read it.
		UICamera.lastWorldPosition = go.transform.position;
		if (method == null)
		{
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
		manager.goLoginScene = Child<LoginSceneController>(panel, "LoginScene").gameObject;
		PlayerMapSceneControllerNew map = Child<PlayerMapSceneControllerNew>(panel, "PlayerMapSceneNew");
		map.gameObject.AddComponent<StagePlayerAvatarManager>();
		map._hudInfo = Child<UIHudInfo>(map.gameObject, "NodeHudInfo");
		manager.goPlayerMapScene = map.gameObject;
		WZLZGameSceneController game = Child<WZLZGameSceneController>(panel, "GameScene");
		Node(game.gameObject, "NodeBoard");
		game.goEffectNode = Node(game.gameObject, "NodeEffect");
		manager.goGameScene = game.gameObject;
		GameObject commonUI = Node(panel, "NodeCommonUI");
		manager.dialogNetworkAlert = Child<DialogNetworkAlert>(commonUI, "DialogNetworkAlert");
		manager.dialogNetworkAlert.gameObject.SetActive(false);

		// The managers the scene holds (each reached through a static instance set in its Awake), with the
		// components they fetch from their own object.
		Child<AppEvents>(root, "AppEvents").dialogParent = commonUI;
		Child<WZLZSpriteFactory>(root, "WZLZSpriteFactory");
		Child<BackGroundMusicManager>(root, "BackGroundMusicManager").gameObject.AddComponent<AudioSource>();
		Child<SoundEffectManager>(root, "SoundEffectManager");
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
