using System;
using UnityEngine;
using Xunit;

// A guest on the map: the base of the map's jobs in this file and in BagLabAchievementTests.
public abstract class OnMapTestBase : GameTestBase
{
	// A new guest on the map (1000 gold, 100 gems, 30/30 stamina), having spent some stamina as a
	// stage start does.
	protected void OnMap(uint spentStamina = 0)
	{
		GuestToMap();
		if (spentStamina > 0)
		{
			Data.ConsumeStamina(spentStamina);
			Engine.RunFrame();
		}
	}

	// Stage 1 started from its icon (its 5 stamina paid) and given up, back on the map.
	protected static void StartAndQuitStageOne()
	{
		Tap(Chapter1 + "ItemLevel1");
		Tap(Dialog<DialogStageStart>().btnOk.gameObject);
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goGameScene, 5f);
		Engine.Run(2f);
		Game.QuitGame();
		RunUntil(() => CurrentScene() == WZLZSceneManager.SharedSceneManager().goPlayerMapScene, 5f);
		Engine.Run(1f);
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
		Data.SetLastStaminaTime(DateTime.Now.AddSeconds(-2 * WZLZDefine.StaminaRecoverSpeed - 1).Ticks);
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
		Assert.Equal(30u, Data.GetStamina());
		Assert.Equal(50u, Data.GetGem());

		// No small bottle yet: the tap offers one for 5 gems; once bought, the next tap (when short) drinks it.
		Data.ConsumeStamina(1);
		Tap(dialog.btnStaminaBottleLv1);
		Tap(Dialog<DialogBuyInfo>().btnOk.gameObject);
		Assert.Equal(45u, Data.GetGem());
		Assert.Equal(1u, Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Tap(dialog.btnStaminaBottleLv1);
		Assert.Equal(0u, Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.Equal(30u, Data.GetStamina());
		Assert.Equal(45u, Data.GetGem());
	}

	[Fact]
	public void TooFewGemsForStaminaLeadsToTheShopAndSpendsNothing()
	{
		OnMap(30);
		Tap(Hud + "/btnBuyStamina");
		Tap(Dialog<DialogBuyStamina>().btnFillStamina);
		Assert.Equal(0u, Data.GetStamina());
		Assert.Equal(100u, Data.GetGem());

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
		Assert.Equal(95u, Data.GetGem());
		Assert.Equal(1u, Data.GetItemCount((WZLZGameItemType)201));
		Dialog<DialogRewardPanel>();

		// A skin opens its preview stage; bought from there, it is owned and worn.
		Tap(ShopItems + "/goGridSkin/Item_92/goCollider");
		DialogPreviewStage preview = Dialog<DialogPreviewStage>();
		Assert.Equal("30", preview.lblGem.text);
		Assert.NotEmpty(preview.nodeBoard.GetComponentsInChildren<WuZiLianZhu.SpriteTile>());
		Assert.Equal(0, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Tap(preview.btnBuy);
		Assert.Equal(65u, Data.GetGem());
		Assert.True(GameItemManager.SharedGameItemManager().HasOwnSkin((WZLZGameItemType)92));
		Assert.Equal(2, BoardSkinManager.Instance().GetCurrentSkinIndex());
		Assert.True(GameObject.Find(ShopItems + "/goGridSkin/Item_92/goAlreadyBuy").activeSelf);
	}

	[Fact]
	public void TooFewGemsInTheShopLeadsToItsGemTab()
	{
		OnMap();
		Data.ConsumeGem(98);
		Tap(Hud + "/btnShop");
		Tap(ShopItems + "/goGridFuctionItem/Item_201/btnBuy");
		Assert.Equal(2u, Data.GetGem());
		Assert.Equal(0u, Data.GetItemCount((WZLZGameItemType)201));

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
		Assert.Equal(100u, Data.GetGem());

		AndroidChannelPluginManager.Instance().TestPays = true;
		Tap(Shop + "/goChargePanel/btncChargeB");
		Assert.Equal(100u + WZLZDefine.ChargeGem2, Data.GetGem());
		Dialog<DialogRewardPanel>();
	}

	[Fact]
	public void FirstGiftBoxGivesItsRewardsOnceWhenPaid()
	{
		OnMap();
		Tap(Hud + "/btnFirstGiftBox");
		GiftBoxPanel box = Dialog<GiftBoxPanel>();
		Tap(box.btnBuy);
		Assert.Equal(0u, Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.True(box.btnBuy.activeSelf);

		AndroidChannelPluginManager.Instance().TestPays = true;
		Tap(box.btnBuy);
		Assert.True(GameItemManager.SharedGameItemManager().HasOwnSkin(WZLZGameItemType.RainbowSkin));
		Assert.Equal(4u, Data.GetItemCount((WZLZGameItemType)WZLZDefine.GiftBoxReward2));
		Assert.Equal(5u, Data.GetItemCount(WZLZGameItemType.StaminaBottleLv2));
		Assert.Equal(10u, Data.GetItemCount(WZLZGameItemType.StaminaBottleLv1));
		Assert.False(box.btnBuy.activeSelf);
		Assert.True(box.nodeBuyOver.activeSelf);
	}
}
