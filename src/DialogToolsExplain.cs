/*
 * Shows a popup that explains a game tool, looked up by tool type in the config manager. The popup
 * has localized text and an optional icon. PlayHide closes it through UIPopup and deactivates the
 * object after the close animation, unless Show has reopened it in the meantime.
 */
using UnityEngine;
using NorvaLin;

public class DialogToolsExplain : TTPDialogBase
{

	public Animator AnimMessage;
	public UILabel lblMessage;
	public UISprite spIcon;

	private bool isClosing = false;

	public UIPanel panelBoard;
	public UIPanel panelNextBall;

	public void Show (WuZiLianZhu.GameToolBase.ToolType type, TTPTools.commonCallback callBack = null)
	{
		hr = callBack;

		// The tool type's integer value is the config id.
		WZLZToolsExplainConfig config = getConfig ((int)type);

		var str = LocalTextManager.SharedTextManager ().GetText (config.textID);

		lblMessage.gameObject.SetActive (true);
		lblMessage.text = str;

		AnimMessage.transform.localScale = Vector3.one;

		// An empty icon name hides the icon and moves the label left to fill the space; with an
		// icon, the label starts further right.
		if (config.icon == string.Empty) {
			spIcon.gameObject.SetActive (false);
			lblMessage.transform.localPosition = new Vector3 (-272f, -8f, 0f);
		} else {
			spIcon.gameObject.SetActive (true);
			spIcon.spriteName = config.icon;
			spIcon.MakePixelPerfect ();
			lblMessage.transform.localPosition = new Vector3 (-207f, -8f, 0f);
		}
		doShowDialog ();

		// Clearing the flag cancels a pending HideObj from an earlier PlayHide, so reopening
		// during a close animation is not followed by a deactivation.
		isClosing = false;
	}

	public void PlayHide ()
	{
		// Does nothing without a UIPopup component or while inactive, so repeated calls on a
		// hidden dialog do not queue another HideObj.
		if ((bool)gameObject.GetComponent<UIPopup> () && gameObject.activeSelf) {
			UIPopup popup = gameObject.GetComponent<UIPopup> ();
			popup.Close (0f, true);
			Invoke ("HideObj", popup.closeDuration);
			isClosing = true;
		}
	}

	public void HideObj ()
	{
		if (isClosing) {
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// 获取ToolsExplainconfig
	/// </summary>
	/// <returns>The config.</returns>
	/// <param name="id">Identifier.</param>
	private WZLZToolsExplainConfig getConfig (int id)
	{		
		return WuZiLianZhu.WZLZConfigManager.sharedConfigManager ().GetToolsExplainConfig (id);
	}

}
