/*
 * Shows a modal alert with a title and body and remembers an OK callback. On OK it hides itself,
 * runs that callback and then returns to the login scene. Closing hides it and runs the base's hs
 * callback.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class DialogNetworkAlert : TTPDialogBase {
	public DialogNetworkAlert() : base () {
	}
	
	public void Show(string strTittle, string strBody, TTPTools.commonCallback cbOk)
	{
		gameObject.SetActive(true);
		lblTitle.text = strTittle;
		lblBody.text = strBody;
		hr = cbOk;
	}
	public void Hide()
	{	
		Debug.Log("Hide() gameObject.SetActive(false);");
		gameObject.SetActive(false);
	}

	public override void btnOkClick(GameObject go)
	{
		Hide();
		if(hr != null) 
		{
			hr();
		}
		WZLZSceneManager.SharedSceneManager().PopToLoginScene();
	}
	
	public override void btnCloseClick(GameObject go)
	{
		Hide();
		if(hs != null) 
		{
			hs();
		}
	}

    protected override void close()
    {
        Hide();
    } 
}
