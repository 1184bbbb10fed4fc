/*
 * Shows a title and body that close themselves. Show fills whichever labels exist, stores the OK
 * callback in hs, disables both buttons and opens; the open schedules delayClose after the given
 * seconds (1.3 by default), which runs the OK path.
 */
using UnityEngine;
using NorvaLin;

public class DialogAlert : TTPDialogBase {
	float _openDuration = 1.3f;
	
	public void Show(string strTittle, string strBody,TTPTools.commonCallback callbackOk, TTPTools.commonCallback callbackClose, bool isAnmation = false,float duration = 1.3f) {
		if (strTittle != null && lblTitle != null)
        {
            lblTitle.text = strTittle;
        }
        if (strBody != null && lblBody != null)
        {
			lblBody.text = strBody;
        }
				
		// 用来处理 这个对话框关掉之后所产生的函数 是 关闭函数还是 OK 函数 这样可以处理。
		hs = callbackOk;
		
		_isAnimShow = isAnmation;
		
		if(btnOk!=null) btnOk.isEnabled = false;
		if(btnClose!=null) btnClose.isEnabled = false;
		
		_openDuration = duration;
		
		doShowDialog();
	}
	
	protected override void doShowDialog() {
		
		base.doShowDialog ();
		// Drops an earlier pending close so that showing again restarts the timer.
		CancelInvoke();
		Invoke("delayClose", _openDuration);
	}
	
	void delayClose() {
		CancelInvoke();
		btnOkClick(gameObject);
	}
	
}
