/*
 * Sets the title and body only for non-null strings, keeping the prefab's text otherwise, then
 * stores callbackOk and the animation flag before opening.
 */
using UnityEngine;

public class DialogNotice : NORDETIADialogBase 
{
	public void Show(string strTittle, string strBody, 
		NorvaLin.NORDETIATools.commonCallback callbackOk,
		NorvaLin.NORDETIATools.commonCallback callbackClose,
		bool isAnmation = false, float duration = 1.3f)
	{
		if (strTittle != null)
			lblTitle.text = strTittle;
		if (strBody != null)
			lblBody.text = strBody;
		hs = callbackOk;
		_isAnimShow = isAnmation;
		doShowDialog();	
	}
}
