/*
 * Shows and hides a dialog with phone-number and code labels, and keeps a callback passed to Show.
 * Only CbCommitCodeDone uses that callback, passing it the phone label's text; the other handlers
 * log.
 */
using UnityEngine;
using static NorvaLin.TTPTools;

public class DialogMobilePhoneNumber : MonoBehaviour {
    public UIButton BtnClose;

    public UILabel lblPhoneNumber;
    public UILabel lblCode;
    /// <summary>
    /// Stays null until Show sets it, and only CbCommitCodeDone reads it.
    /// </summary>
    private commonCallbackString cbSuccess = null;

    public void Show(commonCallbackString cbSuccess = null)
    {
        // A later Show replaces any earlier callback, and calling Show with no argument clears it.
        this.cbSuccess = cbSuccess;
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnBtnGetCodeClick()
    {
        Debug.Log("OnBtnGetCodeClick(): " + lblPhoneNumber.text);

        string mobile = lblPhoneNumber.text;
    }

    public void OnBtnVerifyAndLoginClick()
    {
        Debug.Log("OnBtnVerifyClick()" + lblCode.text);

        string mobile = lblPhoneNumber.text;
        string code = lblCode.text;
    }

    public void CbGetCodeDone(string ret)
    {
        Debug.Log("CbGetCodeDone: " + ret);
    }

    public void CbCommitCodeDone(string ret)
    {
        Debug.Log("CbCommitCodeDone: " + ret);

        // When Show got no callback, a commit reply only logs.
        if (cbSuccess != null) {
            cbSuccess(lblPhoneNumber.text);
        }
    }

    public void CbGetCodeError(string ret)
    {
        Debug.Log("CbGetCodeDone: " + ret);
    }

    public void CbCommitCodeError(string ret)
    {
        Debug.Log("CbCommitCodeDone: " + ret);
    }
}
