/*
 * Runs in-app purchases for the game's shop dialogs and hands out what was bought. Each shop
 * dialog opens under a parent object that is also kept for the reward panel. A purchase goes
 * through BuyProduct to AndroidIAP, which calls back into this class through wzlzIAPInterface.
 * SuccessBuy grants gems or the gift box, shows a reward panel, runs the caller's callback and
 * closes the independent gem dialog if one was opened; failures are only logged and cancellations
 * are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using static NorvaLin.TTPTools;

public class wzlzIAPManager : MonoBehaviour, wzlzIAPInterface {

    /// <summary>
    /// Set in Awake, so Instance returns null before this component has awoken; a later instance
    /// replaces it.
    /// </summary>
    public static wzlzIAPManager mInst = null;
    
    /// <summary>
    /// Parent for the reward panels shown in SuccessBuy; it is the parent of the most recently
    /// opened shop dialog.
    /// </summary>
    private GameObject _dialogParent;
    private commonCallback _cbBuySucess;
    [HideInInspector]
    public IndepedentBuyGemDialog _IndepedentBuyGemDialog;

    public static wzlzIAPManager Instance() { return mInst; }

    void Awake() {
        mInst = this;
    }

    public GameObject ShowDialogShop(GameObject goParent, commonCallback cbClose = null) {
        SetRewardParent(goParent);

        GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogShop(goParent);
        DialogGameShop dialogGemShop = go.GetComponent<DialogGameShop>();
        dialogGemShop.Show(cbClose);
        // Passing null makes the shop open on its charge tab.
        dialogGemShop.OnChargeTagClick(null);
        return go;
    }

    public void SetRewardParent(GameObject goParent) {
        _dialogParent = goParent;
    }

    public GameObject ShowDialogIndepedentBuyGem(GameObject goParent, commonCallback cbClose) {
        SetRewardParent(goParent);

        GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogChargeable(goParent);
        IndepedentBuyGemDialog dialogGemShop = go.GetComponent<IndepedentBuyGemDialog>();
        // The dialog's buy action routes to BuyProduct here, and the dialog is kept so a
        // successful purchase can close it.
        dialogGemShop.Show(new IAPBuyProductCallback(BuyProduct), cbClose, true);
        _IndepedentBuyGemDialog = dialogGemShop;
        return go;
    }
    
    public void BuyProduct(string productId, commonCallback cbBuySucess = null) {
        UnityEngine.Debug.Log("wzlzIAPManager::BuyProduct() " + productId);
        // Replaced on every purchase and null when the caller passes none; SuccessBuy invokes
        // whatever was stored last.
        _cbBuySucess = cbBuySucess;
        // Passes itself so AndroidIAP reports the outcome back through SuccessBuy, FailBuy or
        // CancleBuy.
        AndroidIAP.Instance().BuyProduct(productId, this);
    }

    public void ShowBillingClose() {
        // GameObject.Find returns null when this path is missing, so the scene must contain this
        // UI hierarchy.
        GameObject goParant = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel").gameObject;
        GameObject dlgAlert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(goParant);
        DialogAlert dialog = dlgAlert.GetComponent<DialogAlert>();
        string strErr = "游戏暂未取得版号批准，暂不予充值";
        string strErrDebug = "游戏暂未取得版号批准，暂不予充值";
        dialog.Show(strErr, strErrDebug, null, null, false, 2);
    }

    public void SuccessBuy(string productId) {
        UnityEngine.Debug.Log("wzlzIAPManager::SuccessBuy() " + productId);
        WZLZDataManager dataMgr = WZLZDataManager.Instance();
        // Stays 0 for the gift box and for unknown ids, which keeps the gem reward panel below
        // from showing in those cases.
        uint rewardGem = 0;
        if (productId == WZLZDefine.ProductIDGemA) {
            rewardGem = WZLZDefine.ChargeGem1;
            dataMgr.AddGem(rewardGem);
        } else if (productId == WZLZDefine.ProductIDGemB) {
            rewardGem = WZLZDefine.ChargeGem2;
            dataMgr.AddGem(rewardGem);
        } else if (productId == WZLZDefine.ProductIDGemC) {
            rewardGem = WZLZDefine.ChargeGem3;
            dataMgr.AddGem(rewardGem);
        } else if (productId == WZLZDefine.ProductIDGemD) {
            rewardGem = WZLZDefine.ChargeGem4;
            dataMgr.AddGem(rewardGem);
        } else if (productId == WZLZDefine.ProductIDGiftBox) {
            takeGiftBox();
            // The gift box purchase is recorded as a completed guide step after its rewards are
            // handed out.
            WZLZDataManager.Instance().CompleteGuide(WZLZDefine.BuyFirstGiftBoxRecord);
        } else {
            UnityEngine.Debug.LogError("wzlzIAPManager::SuccessBuy() Error ID:" + productId);
        }

        if (rewardGem > 0) {
            GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(_dialogParent);
            DialogRewardPanel dialogRewardPanel = go.GetComponent<DialogRewardPanel>();
            List<WZLZRewardItemData> listForInit = new List<WZLZRewardItemData>();
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = WZLZGameItemType.Gem;
            itemData._count = (int)rewardGem;
            listForInit.Add(itemData);
            string strTitle = LocalTextManager.SharedTextManager().GetText(196);
            dialogRewardPanel.Show(listForInit, null, strTitle);
        }

        // Runs after the rewards are granted and the panel is shown, and before the independent
        // dialog is closed.
        if(_cbBuySucess != null) {
            _cbBuySucess.Invoke();
        }
        if (_IndepedentBuyGemDialog != null) {
            _IndepedentBuyGemDialog.btnCloseClick(null);
        }        
    }

    private void takeGiftBox() {
        // The panel is created before the list is filled; up to six configured rewards are added,
        // each skipped when its type is 0.
        GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(_dialogParent);
        DialogRewardPanel dialogRewardPanel = go.GetComponent<DialogRewardPanel>();
        List<WZLZRewardItemData> listForInit = new List<WZLZRewardItemData>();
        // 1
        if (WZLZDefine.GiftBoxReward1 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward1;
            itemData._count = (int)WZLZDefine.GiftBoxReward1Count;
            listForInit.Add(itemData);
        }
        // 2
        if (WZLZDefine.GiftBoxReward2 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward2;
            itemData._count = (int)WZLZDefine.GiftBoxReward2Count;
            listForInit.Add(itemData);
        }
        // 3
        if (WZLZDefine.GiftBoxReward3 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward3;
            itemData._count = (int)WZLZDefine.GiftBoxReward3Count;
            listForInit.Add(itemData);
        }
        // 4
        if (WZLZDefine.GiftBoxReward4 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward4;
            itemData._count = (int)WZLZDefine.GiftBoxReward4Count;
            listForInit.Add(itemData);
        }
        // 5
        if (WZLZDefine.GiftBoxReward5 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward5;
            itemData._count = (int)WZLZDefine.GiftBoxReward5Count;
            listForInit.Add(itemData);
        }
        // 6
        if (WZLZDefine.GiftBoxReward6 != 0) {
            WZLZRewardItemData itemData = new WZLZRewardItemData();
            itemData._type = (WZLZGameItemType)WZLZDefine.GiftBoxReward6;
            itemData._count = (int)WZLZDefine.GiftBoxReward6Count;
            listForInit.Add(itemData);
        }

        string strTitle = LocalTextManager.SharedTextManager().GetText(196);
        dialogRewardPanel.Show(listForInit, null, strTitle);

        // The same list shown in the panel is passed to GameItemManager.AddReward, while gem packs
        // go through AddGem instead.
        GameItemManager.SharedGameItemManager().AddReward(listForInit);
    }

    public void FailBuy(string productId, string strMessage) {
        // Failures are only logged; the stored success callback is neither run nor cleared.
        UnityEngine.Debug.Log("wzlzIAPManager::FailBuy() " + productId + ", " + strMessage);
    }

    public void CancleBuy(string productId, string strMessage) {
    }
}
