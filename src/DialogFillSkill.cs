/*
 * A dialog that sells a skill refill for either gems or gold and runs the caller's ok callback
 * after payment. Show stores the callbacks, reads both prices, lays out the balance bar and, when
 * given a remaining time under 99, shows that time. Both buy paths first refuse when the remaining
 * time is zero or less, then check the balance, spend it, call the ok callback and close. When
 * gems are short, the charge-gem dialog is handed updateResources as its callback.
 */
using UnityEngine;
using NorvaLin;

public class DialogFillSkill : NORDETIADialogBase {
    public UILabel _lblGemPrice;
    public UILabel _lblGoldPrice;

    public UISprite spResourcesBG;
    public GameObject nodeGold;
    public UILabel lblMyGem;
    public UILabel lblMyGold;

    public GameObject btnUseGold;

    public GameObject nodeRemainingTime;
    public UILabel lblRemainingTime;

    private int _priceGem;
    private int _priceGold;

    /// <summary>
    /// The default of 999 passes the time checks in both buy paths; Show replaces it only when a
    /// value under 99 is passed.
    /// </summary>
    private int _remainingTime = 999;

    public void Show(NorvaLin.NORDETIATools.commonCallback callbackOk, NorvaLin.NORDETIATools.commonCallback cbClose = null, int remainingTime = 999) {
        UIEventListener.Get(btnUseGold).onClick = btnUseGoldClick;

        // cbClose goes into hs and callbackOk into hr; both buy paths call hr after paying.
        this.hs = cbClose;
        this.hr = callbackOk;
        _priceGem = WZLZDefine.FillSkillGemPrice;
        _lblGemPrice.text = _priceGem.ToString();
        _priceGold = WZLZDefine.FillSkillGoldPrice;
        _lblGoldPrice.text = _priceGold.ToString();

        updateResources();

        this.doShowDialog();

        // Values of 99 or more mean no limit: the remaining-time node is hidden and _remainingTime
        // keeps its earlier value.
        if (remainingTime < 99) {
            _remainingTime = remainingTime;
            nodeRemainingTime.SetActive(true);
            lblRemainingTime.text = (_remainingTime + LocalTextManager.SharedTextManager().GetText(723));
        } else {
            nodeRemainingTime.SetActive(false);
        }
    }

    private void updateResources() {
        lblMyGem.text = WZLZDataManager.Instance().GetGem().ToString();
        lblMyGold.text = WZLZDataManager.Instance().GetGold().ToString();
        // The gold node is placed at the gem label's position, then moved right by the gem label's
        // width plus 60, so it tracks the length of the gem text.
        nodeGold.transform.position = lblMyGem.transform.position;
        nodeGold.transform.localPosition = nodeGold.transform.localPosition + new Vector3(lblMyGem.width + 60, 0, 0);

        const int bgBase = 330;
        // The background grows with both labels: widths of 40 and 50 give 330 + 40 + 50 = 420.
        spResourcesBG.width = bgBase + lblMyGem.width + lblMyGold.width;
    }

    public override void btnOkClick(UnityEngine.GameObject go) {
        if (_remainingTime <= 0) {
            dialogTimeInsufficient();
            return;
        }

        if (WZLZDataManager.Instance().GetGem() < _priceGem) {
            WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(this.transform.parent.gameObject)
                .GetComponent<DialogNotEnoughGem>()
                .Show(updateResources, DialogNotEnoughGemJumpType.IndepedentGemDialog);
            return;
        }

        // Gems are spent only after both checks pass, and hr runs before the dialog closes.
        WZLZDataManager.Instance().ConsumeGem((uint)_priceGem);

        if(hr != null) hr();

        this.btnCloseClick(null);
    }

    public void btnUseGoldClick(UnityEngine.GameObject go) {
        if (_remainingTime <= 0) {
            dialogTimeInsufficient();
            return;
        }

        if (WZLZDataManager.Instance().GetGold() < _priceGold) {
            GameObject g = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
            DialogAlert d = g.GetComponent<DialogAlert>();
            string txt = LocalTextManager.SharedTextManager().GetText(1);
            d.Show(txt, txt, null, null, false, 1.3f);

            return;
        }

        // Gold is spent only after both checks pass; a short balance shows an alert instead and
        // leaves the dialog open.
        WZLZDataManager.Instance().ConsumeGold((uint)_priceGold);

        if (hr != null) hr();

        this.btnCloseClick(null);
    }

    private void dialogTimeInsufficient() {
        GameObject g = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);
        DialogAlert d = g.GetComponent<DialogAlert>();
        string txt = LocalTextManager.SharedTextManager().GetText(724);
        d.Show(txt, txt, null, null, false, 1.3f);
    }

}
