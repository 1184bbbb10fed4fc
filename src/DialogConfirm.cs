/*
 * Shows a confirm dialog with a message and a custom button caption, storing the quit and close
 * callbacks before it is displayed.
 */
using UnityEngine;

public class DialogConfirm : NORDETIADialogBase {
    public UILabel labelBtnStr;
    public void Show( string strDesLabel, string strBtnLabel, NorvaLin.NORDETIATools.commonCallback callbackQuit, NorvaLin.NORDETIATools.commonCallback callbackClose = null )
    {
        hr = callbackQuit;
        hs = callbackClose;
        lblBody.text = strDesLabel;
        labelBtnStr.text = strBtnLabel;
        doShowDialog();
    }

}
