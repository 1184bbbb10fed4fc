using UnityEngine;
using WuZiLianZhu;
using Xunit;

// The settings on the map and in game: music and sound, language, hide guides.
public class SettingsTests : GameTestBase
{
	static PlayerMapSceneControllerNew Map()
	{
		return WZLZSceneManager.SharedSceneManager().goPlayerMapScene.GetComponent<PlayerMapSceneControllerNew>();
	}

	static OptionData Options()
	{
		return WZLZDataManager.Instance().OptionData;
	}

	// A returning guest from the start to the map.
	void ReturnToMap()
	{
		Restart();
		BootToLogin();
		WZLZSceneManager.SharedSceneManager().goLoginScene.GetComponent<LoginSceneController>().OnBtnLoginClick(null);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 10f);
	}

	[Fact]
	public void MusicAndSoundSwitchesStopTheMusicAndAreKeptForTheGameAndTheNextStart()
	{
		GuestToMap();
		AudioSource music = BackGroundMusicManager.sharedMusicManager().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("MapBGSong", music.clip.name);

		Map().OnBtnMusicChange();
		Map().OnBtnSoundChange();
		Assert.False(music.isPlaying);
		Assert.Equal("CloseButtonBg", Map().spMusic.spriteName);
		Assert.Equal("CloseButtonBg", Map().spSound.spriteName);
		Assert.False(Options().GetSoundSwitch());

		// The game screen keeps the map's music off, and its menu shows both switches off.
		WZLZDataManager.Instance().SelectedStage = 1;
		WZLZSceneManager.SharedSceneManager().PushGameScene(1);
		Engine.Run(1f);
		Assert.Equal("MapBGSong", music.clip.name);
		InGameMenu menu = WZLZSceneManager.SharedSceneManager().goGameScene.transform.Find("InGameMenu").GetComponent<InGameMenu>();
		menu.Show();
		Assert.Equal("CloseButtonBg", menu._spMusic.spriteName);
		Assert.Equal("CloseButtonBg", menu._spSound.spriteName);
		menu.OnBtnMusicChange();
		Assert.True(music.isPlaying);
		menu.OnBtnMusicChange();

		ReturnToMap();
		music = BackGroundMusicManager.sharedMusicManager().GetComponent<AudioSource>();
		Assert.Null(music.clip);
		Assert.False(Options().GetMusicSwitch());
		Assert.False(Options().GetSoundSwitch());
		Map().OnBtnMusicChange();
		Assert.True(Options().GetMusicSwitch());
		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("GameBgSong", 0.3f);
		Assert.True(music.isPlaying);
		Assert.Equal("GameBgSong", music.clip.name);
	}

	[Fact]
	public void LanguageSwitchRelabelsTheScreenAndIsKept()
	{
		GuestToMap();
		UILabel label = Map().gameObject.AddComponent<UILabel>();
		label.gameObject.AddComponent<UILocalization>().textId = 741;
		Engine.RunFrame();
		Assert.Equal("玩家信息", label.text);

		Map().popupListLanguager.value = "English";
		Assert.Equal("Player info", label.text);
		Assert.Equal(LanguageType.English, Options().GetLanguageType());
		Assert.Equal("Stage 3", LocalTextManager.SharedTextManager().GetText(65, "3"));

		ReturnToMap();
		Assert.Equal("English", Map().popupListLanguager.value);
		Assert.Equal(LanguageType.English, Options().GetLanguageType());
	}

	[Fact]
	public void HiddenGuidesDoNotStartOnTheMap()
	{
		GuestToMap();
		WZLZDataManager.Instance().SetLastStageId(2);
		Map().transform.Find("ToggleHideGuide").gameObject.SendMessage("OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("IsCloseGuide"));

		ReturnToMap();
		Assert.Equal(2, WZLZDataManager.Instance().GetLastStageId());
		Assert.False(GuideManager.SharedGuideManager().HasGuideRunning());
	}
}
