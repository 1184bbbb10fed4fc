using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test starts as a new run of the program would: the game's statics back at their first values,
// the engine anew with the repository's src/ as the data folder and a fresh persistent folder, the game
// server stand-in on 127.0.0.1 with no state, and the host's scenes registered.
public abstract class GameTestBase : IDisposable
{
	protected const string Panel = "UI Root (2D)/Camera/Anchor/Panel";
	protected const string Map = Panel + "/PlayerMapSceneNew";
	protected const string Hud = Map + "/NodeHudInfo";
	protected const string Chapter1 = Map + "/BigMap/goChapterNode/Chapter1(Clone)/nodeLevel/";

	protected readonly string persistent;

	protected GameTestBase()
	{
		persistent = Path.Combine(Path.GetTempPath(), "wzlz-test-" + Guid.NewGuid().ToString("N"));
		GameServer.Server.Reset();
		Restart();
	}

	// The game started again on the same device: a new process with the same persistent folder and server.
	protected void Restart()
	{
		Engine.Reset();
		ResetStatics(typeof(WZLZSceneManager).Assembly);
		Engine.SetPaths(Program.FindSrc(AppContext.BaseDirectory), persistent);
		Program.PointAt(GameServer.Server.Start());
		Scenes.RegisterAll();
	}

	// The game scene loaded and run until the scene stack shows the login screen.
	protected void BootToLogin()
	{
		SceneManager.LoadScene(Scenes.Game);
		RunUntil(() => CurrentScene() != null && CurrentScene() == WZLZSceneManager.SharedSceneManager().goLoginScene, 5f);
		Engine.Run(1.5f);
	}

	// A first-time guest login from the login screen to the map, through the game's handlers as the host
	// taps them: the guest button, the channel sign-in, and (online, a new account) the create-user
	// dialog's confirm. Offline, ApiDefine names a closed port of 127.0.0.1 from the tap on (and stays so).
	protected void GuestToMap(bool online = true)
	{
		BootToLogin();
		if (!online)
		{
			ApiDefine.url = ClosedUrl();
			ApiDefine.ResetUrl();
		}
		GameObject.Find("LoginScene").GetComponent<LoginSceneController>().OnBtnLoginClick(null);
		Engine.Run(3f);
		GameObject dialog = GameObject.Find("goDlgChangePlayerInfo(Clone)");
		if (dialog != null)
		{
			dialog.GetComponent<DialogChangePlayerInfo>().OnConfirmClick();
		}
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Engine.Run(2f);
	}

	// The same device's guest back on the map in a new run of the game (the login of a returning guest).
	protected void ReturnToMap()
	{
		Restart();
		BootToLogin();
		WZLZSceneManager.SharedSceneManager().goLoginScene.GetComponent<LoginSceneController>().OnBtnLoginClick(null);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
	}

	// A Normal stage entered as the stage dialog leaves it once the loading is done.
	protected static void PlayStage(int stageId)
	{
		Data.FirstComplete = false;
		Data.SelectedStage = stageId;
		Data.SelectedStageDifficult = WZLZStageDifficulty.Normal;
		WZLZSceneManager.SharedSceneManager().PushGameScene(stageId);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 5f);
		Engine.Run(3f);
	}

	protected static GameObject CurrentScene()
	{
		return ttpSceneManager.sharedSceneManager().GetCurrentScene();
	}

	protected static WZLZDataManager Data
	{
		get { return WZLZDataManager.Instance(); }
	}

	protected static PlayerMapSceneControllerNew MapScreen
	{
		get { return WZLZSceneManager.SharedSceneManager().goPlayerMapScene.GetComponent<PlayerMapSceneControllerNew>(); }
	}

	protected static WZLZGameSceneController Game
	{
		get { return WZLZSceneManager.SharedSceneManager().goGameScene.GetComponent<WZLZGameSceneController>(); }
	}

	// A tap as the host gives it (NGUI's camera): where the object is, the press, the release, then the
	// click; then a frame.
	protected static void Tap(GameObject go)
	{
		Assert.True(go.activeInHierarchy, go.name + " is not shown");
		UICamera.lastWorldPosition = go.transform.position;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrame();
	}

	protected static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object " + path);
		Tap(go);
	}

	protected static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// The last shown component of that type (the dialog opened last).
	protected static T Dialog<T>() where T : Component
	{
		T found = null;
		foreach (GameObject root in Engine.Roots())
		{
			foreach (T c in root.GetComponentsInChildren<T>())
			{
				found = c;
			}
		}
		Assert.True(found != null, "no " + typeof(T).Name);
		return found;
	}

	// Runs frames until the condition holds, for at most that much game time.
	protected static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Engine.FrameStep)
		{
			Engine.RunFrame();
		}
	}

	// An address on 127.0.0.1 that nothing listens on.
	protected static string ClosedUrl()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return "http://127.0.0.1:" + port;
	}

	// The singletons and caches the game keeps in static fields, as a new process has them.
	static void ResetStatics(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				// Invoking the initializer through reflection runs it only once per process: call it from IL.
				DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	public void Dispose()
	{
		Engine.Reset();
		try
		{
			Directory.Delete(persistent, true);
		}
		catch (IOException)
		{
		}
	}
}
