using System;
using UnityEngine;
using Xunit;

// A guest on the map, and the taps of the host: the base of the map's jobs in this file and in
// BagLabAchievementTests.
public abstract class OnMapTestBase : GameTestBase
{
	protected const string Map = "UI Root (2D)/Camera/Anchor/Panel/PlayerMapSceneNew";
	protected const string Hud = Map + "/NodeHudInfo";

	protected WZLZDataManager data;

	// A new guest on the map (1000 gold, 100 gems, 30/30 stamina), having spent some stamina as a
	// stage start does.
	protected void OnMap(uint spentStamina = 0)
	{
		GuestToMap();
		data = WZLZDataManager.Instance();
		if (spentStamina > 0)
		{
			data.ConsumeStamina(spentStamina);
			Engine.RunFrame();
		}
	}

	// Stage 1 started from its icon (its 5 stamina paid) and given up, back on the map.
	protected static void StartAndQuitStageOne()
	{
		Tap(Map + "/BigMap/goChapterNode/Chapter1(Clone)/nodeLevel/ItemLevel1");
		Tap(Dialog<DialogStageStart>().btnOk.gameObject);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 5f);
		Engine.Run(2f);
		GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/GameScene").GetComponent<WZLZGameSceneController>().QuitGame();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(1f);
	}

	protected static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object " + path);
		Tap(go);
	}

	protected static void Tap(GameObject go)
	{
		Assert.True(go.activeInHierarchy, go.name + " is not shown");
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Run(0.5f);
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
}

// Stamina (recovery, the HUD countdown, the buy-stamina dialog) and the shop (items, skins, gems, the
// first gift box).
public class StaminaShopTests : OnMapTestBase
{
	const string Shop = Map + "/prefabDialgShop(Clone)";
	const string ShopItems = Shop + "/goShopItemPanel";

	[Fact]
	public void StaminaRecoversOverTimeAndTheHudCountsDown()
	{
		OnMap();
		StartAndQuitStageOne();
		Assert.Equal("25/30", Label(Hud + "/lblStep"));
		Assert.Matches(@"^\[0[45]:[0-5]\d\]$", Label(Hud + "/lblRecoverRemain"));

		// Ten minutes and a second later (the clock is the real one): two points back, the third counting.
		data.SetLastStaminaTime(DateTime.Now.AddSeconds(-2 * WZLZDefine.StaminaRecoverSpeed - 1).Ticks);
		Engine.RunFrame();
		Engine.RunFrame();
		Assert.Equal("27/30", Label(Hud + "/lblStep"));
		Assert.Matches(@"^\[04:5\d\]$", Label(Hud + "/lblRecoverRemain"));
	}

	[Fact]
	public void BuyStaminaFillsForGemsAndSellsAndUsesBottles()
	{
		OnMap(10);
		Tap(Hud + "/btnBuyStamina");
		DialogBuyStamina dialog = Dialog<DialogBuyStamina>();
		Assert.Equal("50", dialog.lblCostGem.text);

		Tap(dialog.btnFillStamina);
		Assert.Equal(30u, data.GetStamina());
		Assert.Equal(50u, data.GetGem());

		// No small bottle yet: the tap offers one for 5 gems; once bought, the next tap (when short) drinks it.
		data.ConsumeStamina(1);
		Tap(dialog.btnStaminaBottleLv1);
		Tap(Dialog<DialogBuyInfo>().btnOk.gameObject);
		Assert.Equal(45u, data.GetGem());
		Assert.Equal(1u, data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Tap(dialog.btnStaminaBottleLv1);
		Assert.Equal(0u, data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.Equal(30u, data.GetStamina());
		Assert.Equal(45u, data.GetGem());
	}

	[Fact]
	public void TooFewGemsForStaminaLeadsToTheShopAndSpendsNothing()
	{
		OnMap(30);
		Tap(Hud + "/btnBuyStamina");
		Tap(Dialog<DialogBuyStamina>().btnFillStamina);
		Assert.Equal(0u, data.GetStamina());
		Assert.Equal(100u, data.GetGem());

		Tap(Dialog<DialogNotEnoughGem>().btnBuyGem);
		DialogGameShop shop = Dialog<DialogGameShop>();
		Assert.True(shop.goChargePanel.activeSelf);
	}

	[Fact]
	public void ShopSellsItemsForGemsAndASkinFromItsPreview()
	{
		OnMap();
		Tap(Hud + "/btnShop");
		ShopItemPanel panel = Dialog<ShopItemPanel>();
		Tap(ShopItems + "/goGridFuctionItem/Item_201/goCollider");
		Assert.Equal("5", panel.lblNum.text);
		Tap(panel.btnBuy);
		Assert.Equal(95u, data.GetGem());
		Assert.Equal(1u, data.GetItemCount((WZLZGameItemType)201));
		Dialog<DialogRewardPanel>();

		// A skin opens its preview stage; bought from there, it is owned and worn.
		Tap(ShopItems + "/goGridSkin/Item_92/goCollider");
		DialogPreviewStage preview = Dialog<DialogPreviewStage>();
		Assert.Equal("30", preview.lblGem.text);
		Assert.NotEmpty(preview.nodeBoard.GetComponentsInChildren<WuZiLianZhu.SpriteTile>());
		Assert.Equal(0, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Tap(preview.btnBuy);
		Assert.Equal(65u, data.GetGem());
		Assert.True(GameItemManager.SharedGameItemManager().HasOwnSkin((WZLZGameItemType)92));
		Assert.Equal(2, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Assert.True(GameObject.Find(ShopItems + "/goGridSkin/Item_92/goAlreadyBuy").activeSelf);
	}

	[Fact]
	public void TooFewGemsInTheShopLeadsToItsGemTab()
	{
		OnMap();
		data.ConsumeGem(98);
		Tap(Hud + "/btnShop");
		Tap(ShopItems + "/goGridFuctionItem/Item_201/btnBuy");
		Assert.Equal(2u, data.GetGem());
		Assert.Equal(0u, data.GetItemCount((WZLZGameItemType)201));

		Tap(Dialog<DialogNotEnoughGem>().btnBuyGem);
		Assert.True(GameObject.Find(Shop + "/goChargePanel") != null);
		Assert.False(GameObject.Find(Shop + "/goShopItemPanel") != null);
	}

	[Fact]
	public void ChargingGemsPaysOnlyWhenTheBillingDoes()
	{
		OnMap();
		Tap(Hud + "/btnChargeableGem");
		Tap(Shop + "/goChargePanel/btncChargeA");
		Assert.Equal(100u, data.GetGem());

		AndroidChannelPluginManager.Instance().TestPays = true;
		Tap(Shop + "/goChargePanel/btncChargeB");
		Assert.Equal(100u + WZLZDefine.ChargeGem2, data.GetGem());
		Dialog<DialogRewardPanel>();
	}

	[Fact]
	public void FirstGiftBoxGivesItsRewardsOnceWhenPaid()
	{
		OnMap();
		Tap(Hud + "/btnFirstGiftBox");
		GiftBoxPanel box = Dialog<GiftBoxPanel>();
		Tap(box.btnBuy);
		Assert.Equal(0u, data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.True(box.btnBuy.activeSelf);

		AndroidChannelPluginManager.Instance().TestPays = true;
		Tap(box.btnBuy);
		Assert.True(GameItemManager.SharedGameItemManager().HasOwnSkin(WZLZGameItemType.RainbowSkin));
		Assert.Equal(4u, data.GetItemCount((WZLZGameItemType)WZLZDefine.GiftBoxReward2));
		Assert.Equal(5u, data.GetItemCount(WZLZGameItemType.StaminaBottleLv2));
		Assert.Equal(10u, data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.False(box.btnBuy.activeSelf);
		Assert.True(box.nodeBuyOver.activeSelf);
	}
}
