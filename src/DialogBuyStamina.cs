/*
 * Lets the player restore stamina either by paying gems to fill it completely or by using or
 * buying three sizes of stamina bottle. Show opens the dialog, binds the buttons and reads the
 * bottle counts. From then on, Update recomputes the missing stamina, its gem cost and the time
 * until full every frame, and the fill and bottle handlers read those cached values. Restores and
 * bottle purchases go through tryBuyStamina or tryBuyBottles, which open a gem top-up dialog when
 * gems are short and otherwise apply the change and show a reward panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogBuyStamina : NORDETIADialogBase {
    public UILabel lblStamina;
    public UILabel lblRecoverRemain;
    public UILabel lblCostGem;

    public GameObject btnFillStamina;
    public GameObject btnFillDone;

    public GameObject btnStaminaBottleLv1;
    public GameObject btnStaminaBottleLv2;
    public GameObject btnStaminaBottleLv3;
    public UILabel lblBottleLv1Count;
    public UILabel lblBottleLv2Count;
    public UILabel lblBottleLv3Count;
    public UILabel lblCostBottleLv1Gem;
    public UILabel lblCostBottleLv2Gem;
    public UILabel lblCostBottleLv3Gem;
    public GameObject goUseBottleLv1;
    public GameObject goUseBottleLv2;
    public GameObject goUseBottleLv3;

    public GameObject goCostGemBottleLv1;
    public GameObject goCostGemBottleLv2;
    public GameObject goCostGemBottleLv3;

    WZLZDataManager _gdMng;

    /// <summary>
    /// Refreshed by updateView: _fillStamina is max minus current stamina, and _fillCostGem is that
    /// amount times _unitPrice.
    /// </summary>
    int _fillCostGem;
    int _fillStamina;
    int _bottleLv1Count; //理智药水1数量  (小)
    int _bottleLv2Count; //理智药水2数量  (中)
    int _bottleLv3Count; //理智药水3数量  (大)

    int _unitPrice = 5; //每单位理智价格
    //购买药水价格
    int _bottleLv1Cost = 5;
    int _bottleLv2Cost =20;
    int _bottleLv3Cost =98;


    //药水恢复理智数量
    int _bottleLv1Stamina = 1;
    int _bottleLv2Stamina = 5;
    int _bottleLv3Stamina = 25;


    public void Show(NorvaLin.NORDETIATools.commonCallback callbackOk = null, NorvaLin.NORDETIATools.commonCallback cbClose = null)
    {
        hs = cbClose;
        hr = callbackOk;

        doShowDialog();
        init();
        updateBottles();      
    }   

    void init()
    {
        _gdMng = WZLZDataManager.Instance();

        // Handlers are assigned with =, so repeated Show calls replace them rather than stacking
        // them.
        UIEventListener.Get(btnFillStamina).onClick = OnFillStaminaClick;
        UIEventListener.Get(btnStaminaBottleLv1).onClick =OnBottleLv1Click;
        UIEventListener.Get(btnStaminaBottleLv2).onClick = OnBottleLv2Click;
        UIEventListener.Get(btnStaminaBottleLv3).onClick = OnBottleLv3Click;
    }


    /// <summary>
    /// Runs every frame so the stamina label, cost and time stay current as stamina recovers while
    /// the dialog is open; it relies on _gdMng, which init sets during Show.
    /// </summary>
    void Update()
    {
        updateView();
    }

    void updateView()
    {
        int max = (int)_gdMng.GetMaxStamina();
        int myStamina = (int)_gdMng.GetStamina();
        _fillStamina = max - myStamina;
        lblStamina.text = myStamina + "/" + max;

        if (_fillStamina > 0)
        {
            btnFillStamina.SetActive(true);
            btnFillDone.SetActive(false);

            // Time to full is the time left on the point now recovering plus one recovery period
            // for each further missing point, never below that time; e.g. 3 missing points add two
            // periods.
            float remainTime = WZLZDataManager.Instance().GetStaminaRemainTime() +
                Mathf.Max( WZLZDefine.StaminaRecoverSpeed * (_fillStamina -1)  , 0);
            lblRecoverRemain.text = UILogicTools.GetSecToTimeOfLimitStr(remainTime)
                +" " + LocalTextManager.SharedTextManager().GetText(654);

            // E.g. max 30 and current 27 gives 3 missing points costing 15 gems.
            _fillCostGem = _unitPrice * _fillStamina;
            lblCostGem.text = _fillCostGem.ToString();
        }
        else
        {
            btnFillStamina.SetActive(false);
            btnFillDone.SetActive(true);
            lblRecoverRemain.text = LocalTextManager.SharedTextManager().GetText(92);
        }
    }

    /// <summary>
    /// Counts are re-read from the data manager only here, so this runs again after every bottle
    /// use or purchase.
    /// </summary>
    void updateBottles()
    {
        _bottleLv1Count = (int)_gdMng.GetItemCount(WZLZGameItemType.StaminaBottleLv1);
        _bottleLv2Count = (int)_gdMng.GetItemCount(WZLZGameItemType.StaminaBottleLv2);
        _bottleLv3Count = (int)_gdMng.GetItemCount(WZLZGameItemType.StaminaBottleLv3);

        lblBottleLv1Count.text = "x" + _bottleLv1Count.ToString();
        lblBottleLv2Count.text = "x" + _bottleLv2Count.ToString();
        lblBottleLv3Count.text = "x" + _bottleLv3Count.ToString();

        lblCostBottleLv1Gem.text = _bottleLv1Cost.ToString();
        lblCostBottleLv2Gem.text = _bottleLv2Cost.ToString();
        lblCostBottleLv3Gem.text = _bottleLv3Cost.ToString();

        //x和宝石价格 只显示一个
        goCostGemBottleLv1.SetActive(_bottleLv1Count == 0);
        goUseBottleLv1.SetActive(_bottleLv1Count > 0);
        goCostGemBottleLv2.SetActive(_bottleLv2Count == 0);
        goUseBottleLv2.SetActive(_bottleLv2Count > 0);
        goCostGemBottleLv3.SetActive(_bottleLv3Count == 0);
        goUseBottleLv3.SetActive(_bottleLv3Count > 0);
    }

    //一键补满
    public void OnFillStaminaClick(GameObject go)
    {
        // Uses the cost and amount cached by the last updateView.
        tryBuyStamina(_fillCostGem, _fillStamina);
    }

    //理智药水1购买或者使用
    public void OnBottleLv1Click(GameObject go)
    {
        // An owned bottle is used only while stamina is below max; when stamina is full, an alert
        // shows and the bottle is kept. With none owned, a buy dialog offers one bottle at its gem
        // price, and buyCallBack completes the purchase.
        if(_bottleLv1Count > 0)
        {
            if(_fillStamina > 0)
            {
                WZLZDataManager.Instance().MinusGameItem(WZLZGameItemType.StaminaBottleLv1, 1);

                // Using a bottle goes through tryBuyStamina with a cost of 0, so it adds the
                // bottle's stamina and shows the reward panel without spending gems.
                tryBuyStamina(0, _bottleLv1Stamina);
                updateBottles();
            }
            else
            {
                CreateDialogAlert(199,199);
            }
        }
        else
        {           
            CreateDialogBuyInfo(WZLZGameItemType.StaminaBottleLv1, 1, _bottleLv1Cost);
        }
    }

    //理智药水2购买或者使用
    public void OnBottleLv2Click(GameObject go)
    {
        // Same flow as the first bottle, using the second bottle's count, stamina amount and
        // price.
        if (_bottleLv2Count > 0)
        {
            if(_fillStamina > 0)
            {
                WZLZDataManager.Instance().MinusGameItem(WZLZGameItemType.StaminaBottleLv2, 1);

               tryBuyStamina(0, _bottleLv2Stamina);
               updateBottles();
            }
            else
            {
                CreateDialogAlert(199,199);
            }
        }
        else
        {   
            CreateDialogBuyInfo(WZLZGameItemType.StaminaBottleLv2, 1, _bottleLv2Cost);
        }
    }

    //理智药水3购买或者使用
    public void OnBottleLv3Click(GameObject go)
    {
        // Same flow again, with the third bottle's values.
        if (_bottleLv3Count > 0)
        {
            if(_fillStamina>0)
            {
                WZLZDataManager.Instance().MinusGameItem(WZLZGameItemType.StaminaBottleLv3, 1);

               tryBuyStamina(0, _bottleLv3Stamina);
               updateBottles();
            }
            else
            {
                CreateDialogAlert(199,199);
            }
        }
        else
        {   
            CreateDialogBuyInfo(WZLZGameItemType.StaminaBottleLv3, 1, _bottleLv3Cost);
        }
    }


    /// <summary>
    /// Builds a one-entry reward list and opens a reward panel under this dialog's parent, titled
    /// with the localized text for titleID.
    /// </summary>
    void showReward(WZLZGameItemType item, int count, int titleID, NorvaLin.NORDETIATools.commonCallback cbClose = null)
    {
        GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(this.transform.parent.gameObject);
        DialogRewardPanel di = go.GetComponent<DialogRewardPanel>();

        List<WZLZRewardItemData> lst = new List<WZLZRewardItemData>();
        WZLZRewardItemData data = new WZLZRewardItemData();
        data._type = item;
        data._count = count;
        lst.Add(data);

        string strTitle = LocalTextManager.SharedTextManager().GetText(titleID);

        di.Show(lst, cbClose, strTitle);
    }

    /// <summary>
    /// Checks the balance before spending. With too few gems nothing changes, and a top-up dialog
    /// pointing to the shop opens instead. Otherwise gems are spent, stamina is added, and the
    /// amount is shown under localized title 198.
    /// </summary>
    void tryBuyStamina(int costGem,int addStamina)
    {
        if (_gdMng.GetGem() < costGem)
        {
            GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(this.transform.parent.gameObject);
            DialogNotEnoughGem di = go.GetComponent<DialogNotEnoughGem>();
            di.Show(null, DialogNotEnoughGemJumpType.Shop);

            return;
        }
        _gdMng.ConsumeGem((uint)costGem);

        _gdMng.AddStamina((uint)addStamina);

        showReward(WZLZGameItemType.Stamina, addStamina, 198);
    }
    void closeCliclk()
    {
        btnCloseClick(null);
    }
    /// <summary>
    /// Uses the same gem check as tryBuyStamina. On success it adds exactly one bottle of the given
    /// type and shows it under localized title 197.
    /// </summary>
    void tryBuyBottles(int costGem, WZLZGameItemType type)
    {
        if (WZLZDataManager.Instance().GetGem() < costGem)
        {
            GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(this.transform.parent.gameObject);
            DialogNotEnoughGem di = go.GetComponent<DialogNotEnoughGem>();
            di.Show(null, DialogNotEnoughGemJumpType.Shop);

            return;
        }

        _gdMng.ConsumeGem((uint)costGem);

        _gdMng.AddGameItem(type, 1);

        showReward(type, 1, 197);
    }

    GameObject CreateDialogAlert(int titleID, int desID)
    {
        GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);

        string title = LocalTextManager.SharedTextManager().GetText(titleID);
        string des = LocalTextManager.SharedTextManager().GetText(desID);

        go.GetComponent<DialogAlert>().Show(title, des,
            null,null, false, 1.3f);

        return go;
    }

    
    /// <summary>
    /// Creates the buy dialog under this dialog's parent from the shared prefab and resets its
    /// scale to one before Show; buyCallBack receives the confirmed purchase.
    /// </summary>
    GameObject CreateDialogBuyInfo(WZLZGameItemType item, int count, int price)
    {
        GameObject go = NorvaLin.NORDETIATools.createDialogObject(this.transform.parent.gameObject
            , WZLZSpriteFactory.sharedPrefabManager().prefabDialgBuyInfo, -450, 0.1f);
        go.transform.localScale = Vector3.one;
        DialogBuyInfo di = go.GetComponent<DialogBuyInfo>();
        di.Show(item, count, price, buyCallBack);

        return go;
    }

    /// <summary>
    /// Routes a confirmed purchase. A stamina item buys that much stamina at the given price; any
    /// other type buys one bottle and then refreshes the bottle counts and buttons.
    /// </summary>
    void buyCallBack(WZLZGameItemType item, int count, int price)
    {
        if(item == WZLZGameItemType.Stamina)
        {
            tryBuyStamina(price, count);
        }
        else
        {
            tryBuyBottles(price, item);
            updateBottles();
        }
    }
}
