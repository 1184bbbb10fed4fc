/*
 * Shows a brief tool-unlock notice with a title, body and icon, with both buttons disabled. It
 * closes itself after two seconds through btnCloseClick.
 */
using UnityEngine;
using NorvaLin;


public class DialogUnLockTools : TTPDialogBase
{

	public UISprite spIcon;

	public void Show (string strTittle, string strBody, string iconName, TTPTools.commonCallback callbackOk = null, TTPTools.commonCallback callbackClose = null)
	{
		// Null strings keep the labels' current text.
		if (strTittle != null)
			lblTitle.text = strTittle;

		if (strBody != null)
			lblBody.text = strBody;
		
		hs = callbackOk;
		_cbClose = callbackClose;

		spIcon.spriteName = iconName;

		if (btnOk != null)
			btnOk.isEnabled = false;

		if (btnClose != null)
			btnClose.isEnabled = false;

		doShowDialog ();

		// The delayed close goes through btnCloseClick, which also clears pending invokes.
		Invoke ("closeDialog", 2);


	}

	private void closeDialog ()
	{

		btnCloseClick (null);
	}


	public override void btnCloseClick (GameObject go)
	{
		// Cancels the timed close, so closing early does not trigger a second close.
		this.CancelInvoke ();
		base.btnCloseClick (go);
	}
}
