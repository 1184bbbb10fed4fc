/*
 * Builds the endless-mode stage list. Show clears the grid, adds one item per EndlessConfig entry,
 * wires each item's enter and rank buttons back to this dialog, repositions the grid and then
 * opens the dialog. A click opens a stage-start dialog next to this one for the matching stage id,
 * in either its normal view or its rank view. UpdateBestScore refreshes every item after a score
 * changes and animates the new best score on one of them.
 */
using System.Collections.Generic;
using NorvaLin;
using UnityEngine;
using WuZiLianZhu;


/// <summary>
/// 用于显示关卡选择
/// </summary>
public class DialogEndlessMode : NORDETIADialogBase
{

    public GameObject prefabItem;
    public GameObject goGrid;

    /// <summary>
    /// 每个item生成时候添加到这个list
    /// 用于刷新
    /// </summary>
    private List<ItemInDialogEndlessMode> _lstEndlessItem;


    /// <summary>
    /// 显示自己
    /// </summary>
    public void Show()
    {
        init();
        doShowDialog();
    }



    /// <summary>
    /// 初始化
    /// </summary>
    private void init()
    {
        //清空节点
        NORDETIATools.clearNode(goGrid);
        //列表关卡信息
        List<EndlessConfig> lstEndlessCfg = WZLZConfigManager.sharedConfigManager().GetEndlessConfig();



        // The list is rebuilt on every Show in config order, so an item's index equals its
        // position in GetEndlessConfig.
        _lstEndlessItem = new List<ItemInDialogEndlessMode>();





        //添加每关
        foreach (EndlessConfig item in lstEndlessCfg)
        {
            GameObject newItem = NGUITools.AddChild(goGrid, prefabItem);
            ItemInDialogEndlessMode itemCom = newItem.GetComponent<ItemInDialogEndlessMode>();
            itemCom.Init(item, enterLevel, enterRank);
            _lstEndlessItem.Add(itemCom);
        }

        UIGrid posGrid = goGrid.GetComponent<UIGrid>();
        posGrid.Reposition();

    }



    ///////////////////////private functions//////////////////////////

    /// <summary>
    /// 进入某个关卡
    /// </summary>
    private void enterLevel(int endlessStageId)
    {
        GameObject dialogParent = gameObject.transform.parent.gameObject;


        GameObject prefabDialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialogEndlessStageStart;
        // Places the new dialog 150 below DIALOG_ZPOS; with DIALOG_ZPOS at -300, zPos is -450.
        int zPos = PlayerMapDefine.DIALOG_ZPOS - 150;


        GameObject goDialog = NORDETIATools.createDialogObject(dialogParent, prefabDialog, zPos);



        //列表关卡信息
        List<EndlessConfig> lstEndlessCfg = WZLZConfigManager.sharedConfigManager().GetEndlessConfig();

        foreach (EndlessConfig item in lstEndlessCfg)
        {
            // Show is called for every config whose StageId matches, and the dialog object is
            // created whether or not any config matches.
            if (item.StageId == endlessStageId)
            {
                DialogEndlessStageStart dialogCom = goDialog.GetComponent<DialogEndlessStageStart>();
                dialogCom.Show(item);
            }
        }
    }

    /// <summary>
    /// 进入排行榜
    /// </summary>
    /// <param name="endlessStageId"></param>
    private void enterRank(int endlessStageId)
    {
        GameObject dialogParent = gameObject.transform.parent.gameObject;


        GameObject prefabDialog = WZLZSpriteFactory.sharedPrefabManager().prefabDialogEndlessStageStart;
        int zPos = PlayerMapDefine.DIALOG_ZPOS - 150;


        GameObject goDialog = NORDETIATools.createDialogObject(dialogParent, prefabDialog, zPos);



        //列表关卡信息
        List<EndlessConfig> lstEndlessCfg = WZLZConfigManager.sharedConfigManager().GetEndlessConfig();

        foreach (EndlessConfig item in lstEndlessCfg)
        {
            if (item.StageId == endlessStageId)
            {
                DialogEndlessStageStart dialogCom = goDialog.GetComponent<DialogEndlessStageStart>();
                // Uses the same stage-start prefab as enterLevel, but opens it through ShowRank
                // instead of Show.
                dialogCom.ShowRank(item);
            }
        }
    }




    public void UpdateBestScore(int stageId)
    {
        foreach (ItemInDialogEndlessMode item in _lstEndlessItem)
        {
            item.UpdateUI();
        }
        // Items are addressed by stageId - 1, which relies on stage ids running 1, 2, 3 in config
        // order. For stageId 3, the third item gets the delayed score animation. An id beyond the
        // item count is skipped.
        if (_lstEndlessItem.Count >= stageId)
        {
            _lstEndlessItem[stageId - 1].DelayUpdateScore();
        }
    }
}
