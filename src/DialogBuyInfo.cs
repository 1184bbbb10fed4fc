/*
 * Shows an item's name, description, icon, optional count and price, and on OK hands the stored
 * item, count and price to the caller's callback. It spends and grants nothing itself; the
 * purchase is carried out by that callback.
 */
using UnityEngine;

public class DialogBuyInfo : NORDETIADialogBase { 
    public UISprite spIcon;
    public UILabel lblNum;
    public UILabel lblCount;

    public delegate void BuyItemCallback(WZLZGameItemType item, int count, int price);
    protected BuyItemCallback _buyCallBack;
    int _count;
    WZLZGameItemType _item;
    int _price;
    public void Show(WZLZGameItemType item, int count, int price,BuyItemCallback callbackOk, NorvaLin.NORDETIATools.commonCallback cbClose = null)
    {
        hs = cbClose;
        if (callbackOk != null)
        {
            // A null callback keeps whatever an earlier Show stored, and OK does nothing if no
            // callback was ever set.
            _buyCallBack = callbackOk;
        }

        _item = item;
        _count = count;
        _price = price;

        updateItemInfo(_item, count, price);

        doShowDialog();
    }
    void updateItemInfo(WZLZGameItemType item, int count, int price)
    {
        WZLZGameItem gi = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetGameItemConfig(item);

        lblTitle.text = LocalTextManager.SharedTextManager().GetItemName(item);
        lblBody.text = LocalTextManager.SharedTextManager().GetItemDesc(item);
        // The count label stays empty for a single item, so only amounts of 2 or more show text
        // such as "x5".
        if (count > 1)
        {
            lblCount.text = "x" + count;
        }
        else
        {
            lblCount.text = string.Empty;
        }
        spIcon.spriteName = gi._spriteName;
        spIcon.MakePixelPerfect();
        // The price is read from the field set in Show rather than from the parameter; both hold
        // the same value here.
        lblNum.text = _price.ToString();
    }

    public override void btnOkClick(GameObject go)
    {
        if(_buyCallBack != null)
        {
            _buyCallBack(_item,_count,_price);
        }
    }
}
