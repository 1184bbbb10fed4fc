/*
 * Sells one in-game tool for gems. It shows the tool's icon, owned count and description, the shop
 * price and the player's gem balance, and each OK press buys a single unit. The dialog stays open
 * after a purchase and refreshes the balance, the owned count and the tool's own view. When gems
 * are short, it opens a gem top-up dialog that is given updateMyGem as its callback.
 */
using UnityEngine;

public class DialogAddTools : NORDETIADialogBase {
    public ItemInWareHouse item;
    public UILabel lblPrice;
    public UISprite spGemBG;
    public UILabel lblMyGem;

    WuZiLianZhu.GameToolBase _tools;
    /// <summary>
    /// Fallback price, kept when the shop config has no entry for the tool.
    /// </summary>
    int _price = 99;

    public void Show(WuZiLianZhu.GameToolBase tools,  NorvaLin.NORDETIATools.commonCallback callbackOk, 
        NorvaLin.NORDETIATools.commonCallback cbClose = null)
    {
        _tools = tools;
        updateMyGem();

        // The item type is the tool's type value offset by 201, e.g. tool type 3 maps to item type
        // 204; the same mapping is repeated after a purchase.
        WZLZGameItemType itemType = (WZLZGameItemType)(201 + (int)_tools.itemtype);
        int count = WZLZDataManager.Instance().GetToolNum(_tools.itemtype);

        item.Init(itemType, null, count, false, false, false);


        hs = cbClose;
        hr = callbackOk;
        lblBody.text = LocalTextManager.SharedTextManager().GetItemDesc(itemType);

        WZLZShopItemConfig scfg = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().getShopItemConfig(itemType);
        if (scfg != null)
        {
            _price = scfg.price;
            lblPrice.text = _price.ToString();
        }else{
            Debug.LogError("Not Find ItemType In ShopConfig");
        }
        doShowDialog();
    }

    void updateMyGem()
    {
        lblMyGem.text = WZLZDataManager.Instance().GetGem().ToString();

        int minWidth = 240;
        // The gem background grows with the label, 240 plus the text width; e.g. a label 60 wide
        // gives 300.
        spGemBG.width = minWidth + lblMyGem.width;
    }

    public override void btnOkClick(GameObject go)
    {     
        if(WZLZDataManager.Instance().GetGem() < _price)
        {               
            GameObject goDi = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(this.transform.parent.gameObject);
            DialogNotEnoughGem di = goDi.GetComponent<DialogNotEnoughGem>();
            di.Show(updateMyGem, DialogNotEnoughGemJumpType.IndepedentGemDialog);    

            return;
        }

        // Gems are spent before the tool is added, and only after the balance check above has
        // passed.
        WZLZDataManager.Instance().ConsumeGem((uint)_price);
        WZLZDataManager.Instance().AddTool(_tools.itemtype, 1);


        GameObject goA = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);

        goA.GetComponent<DialogAlert>().Show("购买成功", "购买成功",
            null, null, false, 1.3f);

        updateMyGem();
        _tools.UpdateItemView();

        WZLZGameItemType itemType = (WZLZGameItemType)(201 + (int)_tools.itemtype);
        int count = WZLZDataManager.Instance().GetToolNum(_tools.itemtype);
        item.Init(itemType, null, count, false, false, false);
    }

    void closeDialog()
    {
    }
}
