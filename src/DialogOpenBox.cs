/*
 * Plays a box-opening animation, then after a fixed delay lists the rewards in a grid and reveals
 * the continue button. The DragonBones armature is built on first use and reused, and both the
 * close button and close dispose it. Continuing clears the grid and the pending timer and runs the
 * continue callback.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;

public class DialogOpenBox : TTPDialogBase
{
    public GameObject nodebox;
    public GameObject goGrid;
    public GameObject prefabItemInReward;
    public GameObject btnContinue;

    private DragonBones.UnityArmatureComponent _armature;
    private List<WZLZRewardItemData> _lstRewards;
    /// <summary>
    /// Seconds between Show and showReward.
    /// </summary>
    private float showRewardDelay = 1.7f;
    public void Show(int boxType, List<WZLZRewardItemData> lstRewards, TTPTools.commonCallback cbContinue, TTPTools.commonCallback cbClose = null)
    {
        doShowDialog();
        hr = cbContinue;
        hs = cbClose;
        
        btnContinue.SetActive(false);
        showBoxAnim(boxType);
        _lstRewards = lstRewards;
        // Cancels any reveal pending from an earlier Show, so only the latest reward list appears.
        this.CancelInvoke();
        this.Invoke("showReward", showRewardDelay);

		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Gain", 0.9f, 0.3f);
    }
    
    void showReward()
    {

        refresh(_lstRewards);
        btnContinue.SetActive(true);
    }
    
    void refresh(List<WZLZRewardItemData> lstRewards)
    {

        TTPTools.clearNode(goGrid);
        foreach (WZLZRewardItemData ie in lstRewards)
        {
            GameObject go = NGUITools.AddChild(goGrid, prefabItemInReward);
            ItemInWareHouse comp = go.GetComponent<ItemInWareHouse>();
            comp.Init(ie._type, null, ie._count);
        }
        UIGrid grid = goGrid.GetComponent<UIGrid>();
        grid.Reposition();

        // Four or more rewards shrink the grid to 0.8 scale; fewer restore full size, since the
        // same grid is reused between calls.
        if (lstRewards.Count >= 4)
        {
            grid.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        else
        {
            grid.transform.localScale = Vector3.one;
        }
    }

    void resetAll()
    {
        this.CancelInvoke();
        TTPTools.clearNode(goGrid);
    }

    void showBoxAnim(int type)
    {
        if (_armature == null)
        {
            createBox();
        }
        // The second check catches a failed build, and the animation is then skipped.
        if (_armature == null)
        {
            Debug.LogWarning("Can NOT Find DragonBone JumpingGirl ");
            return;
        }
        // The animation name is "baoxiang" plus the box type, so type 2 plays "baoxiang2", once.
        _armature.animation.Play("baoxiang" + type, 1);

    }

    void createBox()
    {
        int BaokingScale = 136;
        _armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("baoxiang");

        GameObject childGO = _armature.gameObject;
        childGO.transform.parent = nodebox.transform;
        childGO.transform.localPosition = new Vector3(0f, 0f, -100f);
        childGO.transform.localEulerAngles = Vector3.zero;
        Vector3 oldScale = childGO.transform.localScale;
        // x and y are scaled to 136 while z keeps its old value.
        childGO.transform.localScale = new Vector3(BaokingScale, BaokingScale, oldScale.z);
        _armature.sortingLayerName = WZLZDefine.HightLightLayer2;

    }

    
    public override void btnCloseClick(GameObject go)
    {
        this.CancelInvoke();
        if (_armature != null)
        {
            _armature.Dispose(true);
        }
        base.btnCloseClick(go);
    }
    protected override void close()
    {
        if (_armature != null)
        {
            _armature.Dispose(true);
        }
        base.close();
    }
    
    public override void btnOkClick(GameObject go)
    {
        resetAll();
        // Unlike the two close paths, this neither calls the base handler nor disposes the
        // armature.
        if (hr != null)
        {
            hr();
        }
    }
}
