/*
 * Runs a shop dialog with gift box, charge and shop-item tabs. Show stores the close callback in
 * hs, binds the tag buttons and opens the dialog without picking a tab. Each tag click updates the
 * unselected overlays through selectTag and activates only its own bottom panel. That panel's
 * component then fills itself, and the charge panel also receives the IAP purchase method and the
 * close callback.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;
public class DialogGameShop : TTPDialogBase
{
	public GameObject btnGiftBoxTag;
	public GameObject btnChargeTag;
	public GameObject btnShopTag;

	public GameObject goGiftUnSelect;
	public GameObject goChargeUnSelect;
	public GameObject goShopItemUnSelect;

	//bottom panel
	public GameObject goGiftBoxPanel;
	public GameObject goChargePanel;
	public GameObject goShopItemPanel;

	enum ShopTag
	{
		GIFTBOX,
		CHARGE,
		SHOPITEM,
	}

	private ShopTag _tag = ShopTag.SHOPITEM;

	public void Show(TTPTools.commonCallback cbClose = null)
	{
		hs = cbClose;
		addEventListener();
		doShowDialog();
	}


	private void addEventListener()
	{
        UIEventListener.Get(btnGiftBoxTag).onClick = OnGiftBoxTagClick;
        UIEventListener.Get(btnChargeTag).onClick = OnChargeTagClick;
        UIEventListener.Get(btnShopTag).onClick = OnShopItemClick;
	}

	
    /// <summary>
    /// Hides the unselected overlay of the chosen tag and shows the other two. Any tag other than
    /// GIFTBOX or CHARGE falls through to the shop-item case.
    /// </summary>
    private void selectTag(ShopTag tag)
    {
        if (tag == ShopTag.GIFTBOX)
        {
            _tag = ShopTag.GIFTBOX;
			goGiftUnSelect.SetActive(false);
			goChargeUnSelect.SetActive(true);
			goShopItemUnSelect.SetActive(true);
        }
        else if (tag == ShopTag.CHARGE)
        {
			goGiftUnSelect.SetActive(true);
			goChargeUnSelect.SetActive(false);
			goShopItemUnSelect.SetActive(true);
        }
        else
        {
			goGiftUnSelect.SetActive(true);
			goChargeUnSelect.SetActive(true);
			goShopItemUnSelect.SetActive(false);
        }
    }
	
	public void OnGiftBoxTagClick(GameObject go)
	{
        selectTag(ShopTag.GIFTBOX);

        goGiftBoxPanel.SetActive(true);
        goChargePanel.SetActive(false);
        goShopItemPanel.SetActive(false);

        showGiftBoxPanel();
	}
	public void OnChargeTagClick(GameObject go)
	{

        selectTag(ShopTag.CHARGE);
		
        goGiftBoxPanel.SetActive(false);
        goShopItemPanel.SetActive(false);
        goChargePanel.SetActive(true);

        showChargePanel();
	}
	public void OnShopItemClick(GameObject go)
	{
        selectTag(ShopTag.SHOPITEM);
		
        goGiftBoxPanel.SetActive(false);
        goChargePanel.SetActive(false);
        goShopItemPanel.SetActive(true);

		showShopItemPanel();
	}
    /// <summary>
    /// Each show method looks up its panel's component at call time, so the panel object must carry
    /// that component.
    /// </summary>
    void showGiftBoxPanel()
    {
        goGiftBoxPanel.GetComponent<GiftBoxPanel>().ShowGiftBoxPanel();
    }

    void showShopItemPanel()
    {
        goShopItemPanel.GetComponent<ShopItemPanel>().ShowShopItem(this);
    }

    /// <summary>
    /// Hands the charge panel wzlzIAPManager's BuyProduct as its purchase callback, together with
    /// hs. After Show returns, it clears the manager's _IndepedentBuyGemDialog reference.
    /// </summary>
    void showChargePanel()
    {
        IAPBuyProductCallback cbBuyProduct = new IAPBuyProductCallback(wzlzIAPManager.Instance().BuyProduct);
        goChargePanel.GetComponent<ChargeGemPanel>().Show(cbBuyProduct, hs, false);
        wzlzIAPManager.Instance()._IndepedentBuyGemDialog = null;
    }
	
}
