/*
 * Checks three small frameworks using throwaway objects: the scene stack through a screen
 * component that logs its hooks, the Tiled JSON reader on a stage file and on a truncated string,
 * and the message and alert dialogs built from prefabs. The tests step the engine clock by hand,
 * so timed closes and animations are checked at chosen moments.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The small frameworks the screens rest on: the scene stack, the Tiled map reader and the dialog base.
public class FrameworkTests : GameTestBase
{
	/// <summary>
	/// A screen that appends "name event para" entries to a shared log, so a test can check the
	/// order in which the stack calls each hook.
	/// </summary>
	class Page : ttpSceneControllerBase
	{
		public List<string> log;

		public override void onEnter(int para)
		{
			log.Add(name + " enter " + para);
		}

		public override void onPause()
		{
			base.onPause();
			log.Add(name + " pause");
		}

		public override void onResume()
		{
			log.Add(name + " resume");
		}

		public override void onExit()
		{
			base.onExit();
			log.Add(name + " exit");
		}
	}

	/// <summary>
	/// Builds the named prefab under a new parent object, so each dialog is a fresh instance.
	/// </summary>
	static GameObject Blank(string name)
	{
		return NGUITools.AddChild(new GameObject("Parent"), Engine.Prefab(name));
	}

	[Fact]
	public void SceneStackShowsTheTopScreenOnlyAndTellsEachOneWhatHappens()
	{
		List<string> log = new List<string>();
		GameObject[] screens = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			screens[i] = new GameObject("s" + i);
			screens[i].AddComponent<Page>().log = log;
			screens[i].SetActive(false);
		}
		ttpSceneManager stack = ttpSceneManager.sharedSceneManager();

		stack.pushScene(screens[0], 1);
		stack.pushScene(screens[1], 2);
		// Pushing the screen that is already on top adds no log entry, as the assertion below
		// shows.
		stack.pushScene(screens[1], 3);
		Assert.Equal(new[] { "s0 enter 1", "s0 pause", "s1 enter 2" }, log);
		Assert.False(screens[0].activeSelf);
		Assert.True(screens[1].activeSelf);

		stack.popScene();
		Assert.True(screens[0].activeSelf);
		Assert.False(screens[1].activeSelf);
		// Replacing the top screen exits s0 and enters s2 with para 0, which leaves one screen on
		// the stack.
		stack.transToScene(screens[2]);
		Assert.Same(screens[2], stack.GetCurrentScene());
		Assert.False(screens[0].activeSelf);
		stack.popScene();
		Assert.Null(stack.GetCurrentScene());
		Assert.Equal(new[] { "s0 enter 1", "s0 pause", "s1 enter 2", "s1 exit", "s0 resume", "s0 exit", "s2 enter 0", "s2 exit" }, log);
	}

	[Fact]
	public void TiledReaderReadsAStageMapAndDropsABrokenOne()
	{
		string json = File.ReadAllText(Application.streamingAssetsPath + "/StageConfig/Stage/1.json");
		TTPTiledMapData map = new TTPTiledJsonReader(json).getMapData();
		Assert.Equal(9, map.width);
		Assert.Equal(80, map.tilewidth);
		Assert.Equal(1, map.version);
		Assert.Equal("ball", map.lstLayers[1].name);
		Assert.Equal(81, map.lstLayers[1].lstData.Count);
		// Index 36 is the first cell of the fifth row in a 9-wide grid, since 4 × 9 = 36.
		Assert.Equal(new[] { 1, 1, 1, 1, 0 }, map.lstLayers[1].lstData.GetRange(36, 5));
		Assert.Equal(1, map.lstTilesets[0].firstgid);

		// A map with only a width gives null rather than a partial map.
		Assert.Null(new TTPTiledJsonReader("{\"width\":9}").getMapData());
	}

	[Fact]
	public void DialogsRunTheirOkAndCloseCallbacks()
	{
		List<string> log = new List<string>();
		DialogMessage message = Blank("Message").GetComponent<DialogMessage>();
		message.Show("Title", "Body", () => log.Add("ok"), () => log.Add("closed"));
		Assert.Equal("Body", message.lblBody.text);
		message.btnOk.gameObject.SendMessage("OnClick");
		Engine.RunFrame();
		Assert.Equal(new[] { "ok", "closed" }, log);
		Assert.True(message == null);

		// The close button runs both as well; the animated dialog goes after its shrink.
		log.Clear();
		message = Blank("Message").GetComponent<DialogMessage>();
		message.Show("Title", "Body", () => log.Add("ok"), () => log.Add("closed"), true);
		Engine.Run(0.5f);
		message.btnClose.gameObject.SendMessage("OnClick");
		Engine.RunFrame();
		Assert.Equal(new[] { "ok", "closed" }, log);
		// With the animated flag, the callbacks run at once, but the object stays until its 0.5 s
		// shrink ends.
		Assert.False(message == null);
		Engine.Run(0.5f);
		Assert.True(message == null);

		// An alert closes itself after its time, as if OK were tapped, and runs its callback.
		log.Clear();
		DialogAlert alert = Blank("Alert").GetComponent<DialogAlert>();
		alert.Show("Title", "Body", () => log.Add("alert"), null, false, 1.3f);
		// At 1 s the 1.3 s timer has not fired yet; by 1.5 s it has.
		Engine.Run(1f);
		Assert.Empty(log);
		Engine.Run(0.5f);
		Assert.Equal(new[] { "alert" }, log);
		Assert.True(alert == null);
	}
}
