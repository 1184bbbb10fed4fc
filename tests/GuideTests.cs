/*
 * Each test starts a fresh game run and drives it to where a guide opens: the map after a guest
 * login, a played stage, the login tap, or a selected tool. It then checks the shown text against
 * the localized table through Text. Text reads LocalTextManager, so the expected strings follow
 * the loaded language rather than fixed literals. The prologue test relies on Restart keeping the
 * persistent folder, so a guide recorded as complete carries into the next run.
 */
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The guides: the prologue, the map guide, the in-game guide, the loading tips and the
// tool dialogs, each from where the game opens it.
public class GuideTests : GameTestBase
{
	static string Text(int id)
	{
		return LocalTextManager.SharedTextManager().GetText(id);
	}

	[Fact]
	public void PrologueOpensOnTheFirstMapEntryOnlyAndClosesOnTheTapAfterItsLastStep()
	{
		GuestToMap();
		// It plays by itself: its first step has shown page 1.
		Assert.True(GameObject.Find("prefabDialogPrologue(Clone)/_goPage1").activeSelf);
		// The prologue is already recorded as complete while it is still showing, which is why the
		// later run after Restart opens none.
		Assert.True(GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.RecordPrologueID));
		GameObject next = GameObject.Find("prefabDialogPrologue(Clone)/_btnNext");
		// Thirteen taps on Next plus ten seconds of game time reach page 3; one more tap after
		// that closes the dialog.
		for(int i = 0; i < 13; i++)
		{
			Tap(next);
		}
		Engine.Run(10f);
		Assert.True(GameObject.Find("prefabDialogPrologue(Clone)/_goPage3").activeSelf);
		Tap(next);
		Engine.Run(1f);
		Assert.Null(GameObject.Find("prefabDialogPrologue(Clone)"));

		Restart();
		GuestToMap();
		Assert.Null(GameObject.Find("prefabDialogPrologue(Clone)"));
	}

	[Fact]
	public void MapGuideStartsOnItsStageAndEndsOnItsTalk()
	{
		GuestToMap();
		// With the last stage at 1 the map guide does not trigger. Moving it to 2 makes the same
		// check return true and open the guide dialog.
		Assert.False(MapScreen.CheckGuideTrigger());
		Data.SetLastStageId(2);
		Assert.True(MapScreen.CheckGuideTrigger());
		DialogGuide guide = GameObject.Find("prefabDialogGuide(Clone)").GetComponent<DialogGuide>();
		Assert.Equal(Text(9201), guide.lblMessage.text);

		Tap(guide.btnDialogue);
		Engine.Run(1f);
		Assert.Null(GameObject.Find("prefabDialogGuide(Clone)"));
		// The tap records guide 1 as complete, so the trigger check after it returns false.
		Assert.True(GuideManager.SharedGuideManager().CheckGuideIsComplete(1));
		Assert.False(MapScreen.CheckGuideTrigger());
	}

	[Fact]
	public void GameGuideRunsOnTheFirstPlayOfItsStageAndEndsOnAPress()
	{
		GuestToMap();
		Data.SetLastStageId(2);
		PlayStage(2);
		// The game guide dialog appears some time after the game scene is current, so it is polled
		// for up to five seconds.
		RunUntil(() => GameObject.Find("prefabDialogGameGuide(Clone)") != null, 5f);
		DialogGameGuide guide = GameObject.Find("prefabDialogGameGuide(Clone)").GetComponent<DialogGameGuide>();
		Assert.Equal(Text(9301), guide.lblMessage.text);

		Tap(guide.btnDialogue);
		Engine.Run(1f);
		Assert.Null(GameObject.Find("prefabDialogGameGuide(Clone)"));
		Assert.False(GameGuideManager.SharedGameGuideManagerManager().IsRunning());
	}

	[Fact]
	public void LoginShowsALoadingTipUntilTheMap()
	{
		BootToLogin();
		GameObject.Find("LoginScene").GetComponent<LoginSceneController>().OnBtnLoginClick(null);
		// One frame after the login tap is enough for the loading tip. Its text is one of two
		// entries, so either is accepted.
		Engine.RunFrame();
		DialogLoadingHelp tip = GameObject.Find("prefabDialogLoadingHelp(Clone)").GetComponent<DialogLoadingHelp>();
		Assert.Contains(tip.lblMessage.text, new string[] { Text(9001), Text(9002) });
		Engine.Run(3f);
		// A first login stops at the create-user dialog; confirming it lets the login finish, and
		// by then the tip is gone.
		GameObject.Find("goDlgChangePlayerInfo(Clone)").GetComponent<DialogChangePlayerInfo>().OnConfirmClick();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
		Engine.Run(2f);
		Assert.Null(GameObject.Find("prefabDialogLoadingHelp(Clone)"));
	}

	[Fact]
	public void SelectingAToolExplainsIt()
	{
		GuestToMap();
		Data.AddGameItem(WZLZGameItemType.Bomb1);
		PlayStage(1);
		GameToolBase hammer = Game.gridNodeItem.GetComponentInChildren<SpriteHammer>();
		Tap(hammer.gameObject);
		// The explain dialog is a field of the tool panel, so it is checked for being active
		// rather than found as a clone.
		DialogToolsExplain explain = Game._gameTools.goDialogExplain;
		Assert.True(explain.gameObject.activeSelf);
		Assert.Equal(Text(9101), explain.lblMessage.text);
	}
}
