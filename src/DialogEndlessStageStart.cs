/*
 * A dialog for one endless stage with two tabs. The level tab shows the stage name, description
 * and best score, and the rank tab is loaded from the server. Show wires the level tab and fills
 * its labels through initUI, while ShowRank wires the rank tab and opens it after a short Invoke.
 * The first opening of the rank tab requests the ranking, and GetRankDone finds the player's place
 * and hands the list to refreshRankList, which builds rows directly or through the wrap content.
 * Starting with gold or gems spends the price, then the loading animation's callback records the
 * endless selection and pushes the game scene.
 */
using System.Collections.Generic;
using NorvaLin;
using UnityEngine;
using WuZiLianZhu;

public class DialogEndlessStageStart : NORDETIADialogBase {
    public UILabel lblDlgTittle;
    public UILabel lblStageDesc;
    public UILabel lblBestScore;

    private string _playerID;

    public UnityEngine.GameObject goWaitingIcon;

    public UnityEngine.GameObject btnLevel;

    public UnityEngine.GameObject btnRank;

    public UnityEngine.GameObject nodeRank;

    public UnityEngine.GameObject nodeLevel;

    public UnityEngine.GameObject prefabRank;

    public UIGrid gridRank;

    public UIWrapContent uiWrapRank;

    public UILabel lblMyRank;

    /// <summary>
    /// Show or ShowRank sets _stageConfig; initUI, the rank request and loadingDoneOkClick all read
    /// it, so one of those must run first.
    /// </summary>
    private EndlessConfig _stageConfig;

    /// <summary>
    /// Holds the last server ranking, which OnUpdateRankItem indexes into, so it must be filled
    /// before the wrap content asks for items.
    /// </summary>
    private List<EndlessRankStruct> _lstRank = new List<EndlessRankStruct>();

    private float _showRange = 5.39f;

    /// <summary>
    /// Number of rank rows built directly; longer lists switch to the wrap content.
    /// </summary>
    private int maxSize = 6;

    private int RankLimitCount = 99;

    /// <summary>
    /// The player's 1-based place in _lstRank, or 0 when absent; each row compares its rank to it
    /// to mark the player's own entry.
    /// </summary>
    private int _myRank = 1;

    public UnityEngine.GameObject goLevelUnSelect;

    public UnityEngine.GameObject goRankUnSelect;

    /// <summary>
    /// Lets OnRankTagClick request the ranking only on the first opening of the rank tab; later tab
    /// switches keep the rows already built.
    /// </summary>
    private bool _isReflashRank = true;

    public UnityEngine.GameObject btnStartByAd;

    public UnityEngine.GameObject btnStartByGem;

    public void Show(EndlessConfig cfg) {
        lblDlgTittle.text = cfg.Name;
        this._stageConfig = cfg;

        UIEventListener.Get(btnLevel).onClick = OnLevelTagClick;

        initUI();
        this.doShowDialog();
    }

    public void ShowRank(EndlessConfig cfg) {
        lblDlgTittle.text = LocalTextManager.SharedTextManager().GetText(
            726, cfg.Name);
        this._stageConfig = cfg;

        UIEventListener.Get(btnRank).onClick = OnRankTagClick;

        uiWrapRank.onInitializeItem = OnUpdateRankItem;

        // The rank tab opens after 0.3 seconds through Invoke by method name, so renaming showRank
        // breaks this call.
        Invoke("showRank", 0.3f);

        this.doShowDialog();
    }

    private void showRank() {
        OnRankTagClick(null);
    }

    private void initUI() {

        // The dialog starts on the level tab, with the gem start button shown and the ad start
        // button hidden.
        OnLevelTagClick(null);

        btnStartByAd.SetActive(false);
        btnStartByGem.SetActive(true);

        if (lblDlgTittle != null) {
            lblDlgTittle.text = _stageConfig.Name;
        }

        if (lblStageDesc != null) {
            lblStageDesc.text = _stageConfig.Desc;
        }

        if (lblBestScore != null) {
            int bestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageConfig.StageId);
            lblBestScore.text = "" + bestScore;
        }
    }

    public void StartWithGold() {
        // When gold is below endlessPrice, an alert opens on the parent and nothing is spent;
        // otherwise the price is consumed before the game is entered.
        if (WZLZDataManager.Instance().GetGold() < WZLZDefine.endlessPrice) {
            GameObject g = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(this.transform.parent.gameObject);

            DialogAlert d = g.GetComponent<DialogAlert>();

            string ok = LocalTextManager.SharedTextManager().GetText(
                1);

            string title = LocalTextManager.SharedTextManager().GetText(
                1);
            d.Show(ok, title, null, null, false, 1.3f);
            return;
        }
        WZLZDataManager.Instance().ConsumeGold((uint)WZLZDefine.endlessPrice);

        this.enterGame();
    }

    public void StartWithGem() {
        int endlessPrice = 1;
        // The gem price is fixed at 1 here; with fewer gems the charge-gem dialog opens and the
        // start stops.
        if (WZLZDataManager.Instance().GetGem() < endlessPrice) {
            GameObject g = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(this.transform.parent.gameObject);

            DialogNotEnoughGem d = g.GetComponent<DialogNotEnoughGem>();
            d.Show(null, DialogNotEnoughGemJumpType.IndepedentGemDialog);
            return;
        }

        WZLZDataManager.Instance().ConsumeGem((uint)endlessPrice);

        this.enterGame();
    }

    public void StartWithAd() {

    }

    public void enterGame() {
        // The dialog closes at once, and the stage itself is set up later in loadingDoneOkClick
        // when the loading animation finishes.
        UILoading.sharedIntance().PlayShowAnim(loadingDoneOkClick, false);
        this.btnCloseClick(null);
    }

    private void loadingDoneOkClick() {
        // Stores the stage id and Endless difficulty on the data manager and clears both flags
        // before pushing the game scene for the stage.
        WZLZDataManager.Instance().FirstComplete = false;
        WZLZDataManager.Instance().SelectedStage = _stageConfig.StageId;
        WZLZDataManager.Instance().SelectedStageDifficult = WZLZStageDifficulty.Endless;
        WZLZDataManager.Instance().BestScoreInEndless = false;
        WZLZSceneManager.SharedSceneManager().PushGameScene(_stageConfig.StageId);
    }

    public void OnLevelTagClick(GameObject go) {
        // The two tab handlers mirror each other: the chosen tab's unselected overlay is hidden
        // and only its content node is shown.
        goRankUnSelect.SetActive(true);
        goLevelUnSelect.SetActive(false);

        nodeLevel.SetActive(true);
        nodeRank.SetActive(false);
    }

    public void OnRankTagClick(GameObject go) {
        goRankUnSelect.SetActive(false);
        goLevelUnSelect.SetActive(true);

        nodeLevel.SetActive(false);
        nodeRank.SetActive(true);

        if (_isReflashRank) {
            _isReflashRank = false;

            // After the request the grid is cleared and the spinner shown; GetRankDone later
            // rebuilds the rows and hides the spinner.
            WZLZServer.SharedServer()
                .GetEndlessStageRank(_stageConfig.StageId, GetRankDone);
            ObjectPoolManager.DestroyChildPooled(gridRank.gameObject);
            showWaitingIcon();
        }
    }

    public void GetRankDone(EndlessRankResult rankResult) {
        _lstRank = rankResult.LstRankData;

        UserInfo myInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        string myID = myInfo.Id;
        int index = 1;
        _myRank = 0;

        // The rank is 1-based and follows list order, so the server list is taken to be sorted
        // best first. When the player is missing, _myRank stays 0, so no row is highlighted,
        // and lblMyRank is not updated.
        foreach(EndlessRankStruct data in _lstRank) {
            if (data.userInfo.Id == myID) {
                _myRank = index;
                lblMyRank.text = LocalTextManager.SharedTextManager().GetText(634,
                    _myRank.ToString());
                break;
            }
            ++index;
        }

        refreshRankList(_lstRank);
        hideWaitingIcon();

    }

    private void refreshRankList(List<EndlessRankStruct> lstRank) {
        this._lstRank = lstRank;

        ObjectPoolManager.DestroyChildPooled(gridRank.gameObject);

        // 生成前几名的玩家
        int length = Mathf.Min(maxSize, lstRank.Count);

        // Only the first maxSize entries get rows: with maxSize 6 and 20 entries, 6 rows are
        // created with ranks 1 to 6.
        int i = 0;
        foreach (EndlessRankStruct data in lstRank) {
            if (i >= maxSize) {
                break;
            }

            GameObject item = ObjectPoolManager.CreatePooled(gridRank.gameObject, prefabRank, true);

            NewEndlessRank it = item.GetComponent<NewEndlessRank>();
            int currRank = i + 1;
            bool isMine = (currRank == _myRank);
            it.Show(data.userInfo, data.score, currRank, isMine);
            ++i;
        }

        // For longer lists the index range runs from 1 - Count to 0, so 20 entries give -19 to 0;
        // short lists only use the grid layout.
        if (lstRank.Count > maxSize) {
            uiWrapRank.minIndex = 1 - lstRank.Count;
            uiWrapRank.maxIndex = 0;
            uiWrapRank.enabled = true;
        } else {
            gridRank.enabled = true;
        }
        gridRank.Reposition();
    }

    private void OnUpdateRankItem(GameObject go, int index, int realIndex) {
        // Given the range set in refreshRankList, realIndex is zero or negative, and its absolute
        // value is the list index: -19 maps to index 19 and rank 20.
        realIndex = Mathf.Abs(realIndex);
        EndlessRankStruct data = _lstRank[realIndex];
        NewEndlessRank it = go.GetComponent<NewEndlessRank>();
        int currRank = realIndex + 1;
        bool isMine = (currRank == _myRank);
        it.Show(data.userInfo, data.score, currRank, isMine);
    }

    private void showWaitingIcon() {
        // Stopping any running tween first keeps repeated calls from stacking rotations; the icon
        // then turns 360 degrees per second about its local z axis in a loop.
        iTween.Stop(goWaitingIcon);
        goWaitingIcon.SetActive(true);
        iTween.RotateAdd(goWaitingIcon, iTween.Hash("amount", new Vector3(0, 0, -360), "time", 1f, "islocal", true,
            "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
    }

    private void hideWaitingIcon() {
        iTween.Stop(goWaitingIcon);
        goWaitingIcon.SetActive(false);
    }

}
