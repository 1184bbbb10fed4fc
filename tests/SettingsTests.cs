/*
 * Tests that music, sound, language and the hide-guide switch change the running screens and are
 * kept. Each is checked again after ReturnToMap, which restarts on the same folder and logs the
 * guest back in. Options reads the current run's option data, so it is called again after each
 * restart rather than kept.
 */
using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The settings on the map and in game: music and sound, language, hide guides.
public class SettingsTests : GameTestBase
{
	static OptionData Options()
	{
		return Data.OptionData;
	}

	[Fact]
	public void MusicAndSoundSwitchesStopTheMusicAndAreKeptForTheGameAndTheNextStart()
	{
		GuestToMap();
		// The music source belongs to the music manager, so it is fetched again after ReturnToMap.
		AudioSource music = BackGroundMusicManager.sharedMusicManager().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("MapBGSong", music.clip.name);

		MapScreen.OnBtnMusicChange();
		MapScreen.OnBtnSoundChange();
		Assert.False(music.isPlaying);
		// An off switch shows the CloseButtonBg sprite on its button.
		Assert.Equal("CloseButtonBg", MapScreen.spMusic.spriteName);
		Assert.Equal("CloseButtonBg", MapScreen.spSound.spriteName);
		Assert.False(Options().GetSoundSwitch());

		// The game screen keeps the map's music off, and its menu shows both switches off.
		Data.SelectedStage = 1;
		// The game scene is pushed without the stage dialog. With music off, the map's clip stays
		// loaded instead of changing.
		WZLZSceneManager.SharedSceneManager().PushGameScene(1);
		Engine.Run(1f);
		Assert.Equal("MapBGSong", music.clip.name);
		InGameMenu menu = WZLZSceneManager.SharedSceneManager().goGameScene.transform.Find("InGameMenu").GetComponent<InGameMenu>();
		menu.Show();
		Assert.Equal("CloseButtonBg", menu._spMusic.spriteName);
		Assert.Equal("CloseButtonBg", menu._spSound.spriteName);
		// Music turned on from the game menu resumes playing; the second call turns it off again,
		// so the saved switch is off for the next run.
		menu.OnBtnMusicChange();
		Assert.True(music.isPlaying);
		menu.OnBtnMusicChange();

		ReturnToMap();
		music = BackGroundMusicManager.sharedMusicManager().GetComponent<AudioSource>();
		// A run starting with music off loads no clip. Turning the switch on and playing
		// GameBgSong shows playback works again.
		Assert.Null(music.clip);
		Assert.False(Options().GetMusicSwitch());
		Assert.False(Options().GetSoundSwitch());
		MapScreen.OnBtnMusicChange();
		Assert.True(Options().GetMusicSwitch());
		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("GameBgSong", 0.3f);
		Assert.True(music.isPlaying);
		Assert.Equal("GameBgSong", music.clip.name);
	}

	[Fact]
	public void LanguageSwitchRelabelsTheScreenAndIsKept()
	{
		GuestToMap();
		// A label with localization id 741 is added to the map, so the language switch can be seen
		// relabeling it.
		UILabel label = MapScreen.gameObject.AddComponent<UILabel>();
		label.gameObject.AddComponent<UILocalization>().textId = 741;
		Engine.RunFrame();
		Assert.Equal("玩家信息", label.text);

		// Setting the popup value alone switches the language, relabels existing labels and
		// changes formatted text such as text 65.
		MapScreen.popupListLanguager.value = "English";
		Assert.Equal("Player info", label.text);
		Assert.Equal(LanguageType.English, Options().GetLanguageType());
		Assert.Equal("Stage 3", LocalTextManager.SharedTextManager().GetText(65, "3"));

		ReturnToMap();
		Assert.Equal("English", MapScreen.popupListLanguager.value);
		Assert.Equal(LanguageType.English, Options().GetLanguageType());
	}

	[Fact]
	public void HiddenGuidesDoNotStartOnTheMapNorInGame()
	{
		GuestToMap();
		Data.SetLastStageId(2);
		// The click stores 1 under IsCloseGuide. With the last stage at 2, which otherwise starts
		// both guides, neither runs after the restart.
		MapScreen.transform.Find("ToggleHideGuide").gameObject.SendMessage("OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("IsCloseGuide"));

		ReturnToMap();
		Assert.Equal(2, Data.GetLastStageId());
		Assert.False(GuideManager.SharedGuideManager().HasGuideRunning());
		PlayStage(2);
		Assert.False(GameGuideManager.SharedGameGuideManagerManager().IsRunning());
	}
}
