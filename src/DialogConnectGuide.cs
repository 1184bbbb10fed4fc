/*
 * Shows a two-button dialog. Cancel stores 1 under WZLZDefine.FirstConnectWarn in the guild local
 * data before closing, and Next only closes. Show wires both click handlers by assignment,
 * replacing any earlier handlers on those buttons.
 */
using UnityEngine;
using NorvaLin;

public class DialogConnectGuide : TTPDialogBase {

    public GameObject goBtnCancel;
    public GameObject goBtnNext;

    public void Show(TTPTools.commonCallback callBack = null)
    {
        init();
        doShowDialog();
    }

    void init()
    {
        UIEventListener.Get(goBtnCancel).onClick = OnBtnCancelClick;
        UIEventListener.Get(goBtnNext).onClick = OnBtnNextClick;
    }
	
    public void OnBtnCancelClick(GameObject go)
    {
		WZLZDataManager.Instance().SetGuildLocalData(WZLZDefine.FirstConnectWarn, 1);
        btnCloseClick(null);
    }

    public void OnBtnNextClick(GameObject go)
    {
        btnCloseClick(null);
    }
}
