/*
 * Fills a help dialog from a help config fetched from the config manager, looks up its text by
 * textID, and then opens it.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogLoadingHelp : NORDETIADialogBase
{
	public Animator AnimMessage;
	public UILabel lblMessage;
	public UISprite spIcon;
	
	public void Show(NorvaLin.NORDETIATools.commonCallback callBack = null)
	{
		hr = callBack;
		
		WZLZLoadingHelpConfig config = WZLZConfigManager.sharedConfigManager().GetRandHelpConfig(1);
		string strText = LocalTextManager.SharedTextManager().GetText(config.textID);
		
		lblMessage.gameObject.SetActive(true);
		lblMessage.text = strText;
		AnimMessage.transform.localScale = Vector3.one;
		
		// An empty icon name hides the sprite and puts the label at x = -272 instead of -207, so
		// the text fills the icon's space.
		if (config.icon == string.Empty)
		{
			spIcon.gameObject.SetActive(false);
			lblMessage.transform.localPosition = new Vector3(-272, -8, 0);
		}
		else
		{
			spIcon.gameObject.SetActive(true);
			spIcon.spriteName = config.icon;
			spIcon.MakePixelPerfect();
			lblMessage.transform.localPosition = new Vector3(-207, -8, 0);
		}
		
		doShowDialog();
	}
}
