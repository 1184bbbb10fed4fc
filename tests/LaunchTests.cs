/*
 * Loads the launch scene alone and checks its progress label and bar. It then checks that within
 * two seconds the launch creates the scene manager and makes the login scene current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTestBase
{
	[Fact]
	public void LaunchSceneShowsProgressThenLoadsTheGameScene()
	{
		SceneManager.LoadScene(Scenes.Launch);
		Engine.RunFrame();
		Engine.RunFrame();
		UILabel label = GameObject.Find("LaunchScene/lblProgress").GetComponent<UILabel>();
		UISprite bar = GameObject.Find("LaunchScene/goProgressBar").GetComponent<UISprite>();
		Assert.EndsWith("%", label.text);
		// The bar width follows the label's percent of 500: at 40% it is (int)(500 * 40 / 100f) =
		// 200.
		Assert.Equal((int)(500 * float.Parse(label.text.TrimEnd('%')) / 100f), bar.width);

		Engine.Run(2f);
		Assert.NotNull(WZLZSceneManager.SharedSceneManager());
		Assert.Same(GameObject.Find(Panel + "/LoginScene"), ttpSceneManager.sharedSceneManager().GetCurrentScene());
	}
}
