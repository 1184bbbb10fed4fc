/*
 * Holds the last-awakened instance in a static accessor and shows the network alert dialog found
 * on goDialog. The dialog gets either an error text tagged with its error type or a caller-given
 * title and body.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class NetWorkErrorHandler : MonoBehaviour {
	public GameObject goDialog;
	
	public static NetWorkErrorHandler mInst = null;
	public NetWorkErrorHandler() : base () {
	}
	public static  NetWorkErrorHandler SharedInstance()
	{
		// Null until Awake has run on an instance in the scene.
		return mInst;
	}
	
	void Awake()
	{
		mInst = this;
	}
	
	public void ShowDialog(WZLZRestfulApiErrorType errorType,string error,TTPTools.commonCallback cbLocalMode,TTPTools.commonCallback cbRetry)
	{
		DialogNetworkAlert dialog = goDialog.GetComponent<DialogNetworkAlert>();
		string tittle = LocalTextManager.SharedTextManager().GetText(604);
		// Wraps the raw text with its type, e.g. HTTPError with "404" gives "(Http Error: 404)";
		// any other type leaves it unchanged.
		if(errorType == WZLZRestfulApiErrorType.HTTPError)
		{
			error = "(Http Error: "+error+")";
		}
		else if(errorType == WZLZRestfulApiErrorType.InternalError)
		{
			error = "(Internal Error:"+error+")";
		}
		else if(errorType == WZLZRestfulApiErrorType.NetWorkError)
		{
			error = "(Network Error:"+error+")";
        }
		else if(errorType == WZLZRestfulApiErrorType.DataParseError)
		{
			error = "(ParseData Error:"+error+")";
		}
		dialog.Show(tittle, error, cbRetry, cbLocalMode, false);
	}

	public void ShowDialog(string strTittle= null,string strBody = null,TTPTools.commonCallback cbOk = null, bool isPopToLoginScene = false)
	{
		// Title and body both fall back to text id 604.
		if(strTittle == null)
		{
			strTittle = LocalTextManager.SharedTextManager().GetText(604);
		}
		if(strBody == null)
		{
			strBody = LocalTextManager.SharedTextManager().GetText(604);
		}
		if(isPopToLoginScene)
		{
			// The scene is popped to login before the dialog is shown.
			WZLZSceneManager.SharedSceneManager().PopToLoginScene();
		}
		DialogNetworkAlert dialog = goDialog.GetComponent<DialogNetworkAlert>();
		dialog.Show(strTittle, strBody, cbOk);
	}
}
