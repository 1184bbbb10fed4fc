/*
 * Redeems a typed gift code. The confirm handler checks connectivity and that text is present,
 * sends the code to the server, and shows a spinner with a blocking collider until the reply. A
 * successful reply clears the input, parses the reward string, grants the items and shows them in
 * a reward panel; a failure shows an alert chosen by return code.
 */
using UnityEngine;
using WuZiLianZhu;
using System.Collections.Generic;

public class DialogRedeemCode : NORDETIADialogBase
{
	public GameObject btnRedeem;
	public UILabel lblInput;
	public UIInput input;
	
	private string _giftCode;
	public GameObject goWaitingIcon;
	public GameObject goWaitingCollider;
	
	public void Show(NorvaLin.NORDETIATools.commonCallback cbClose = null)
	{
		hideWaitingIcon();
		// Assigning onClick replaces any handler set by an earlier Show, so repeated calls don't
		// stack handlers.
		UIEventListener.Get(btnRedeem).onClick = OnConfirmClick;
		
		doShowDialog();
	}
	
	public void OnConfirmClick(GameObject go)
	{
		if (!WZLZRestfulApiManager.sharedRestfulApiManager().CheckInternetReachability())
		{
			GameObject goA = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert da = goA.GetComponent<DialogAlert>();
			string strTiless = LocalTextManager.SharedTextManager().GetText(178);
			string strText = LocalTextManager.SharedTextManager().GetText(178, WZLZDefine.OpenEndless.ToString());
			da.Show(strTiless, strText, null, null, false, 1.3f);
			return;
		}
		
		// An empty label stops the request and shows alert text 727.
		if (lblInput.text == null || lblInput.text == string.Empty)
		{
			GameObject goA = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
			DialogAlert da = goA.GetComponent<DialogAlert>();
			string strTiless = LocalTextManager.SharedTextManager().GetText(727);
			da.Show(strTiless, strTiless, null, null, false, 1.3f);
			return;
		}
		
		_giftCode = lblInput.text;
		
		WuZiLianZhu.WZLZServer.SharedServer().GiftCode(_giftCode, new RestfulDelegate<GiftCodeResult>(getGiftCodeDone), null);
		// The spinner and collider stay up until getGiftCodeDone hides them.
		showWaitingIcon();
	}
	
	private void getGiftCodeDone(WuZiLianZhu.GiftCodeResult result)
	{
		hideWaitingIcon();
		if (result.IsSuccess == false)
		{
			showErrorMessage(result.ReturnCode);
			return;
		}
		
		// Only a successful redeem clears the code; after a failure, the typed text stays for
		// editing.
		_giftCode = null;
		lblInput.text = null;
		
		
		List<WZLZRewardItemData> lstReward = WZLZDataManager.Instance().GetMailRewardInStr(result.StrReward);
		GameItemManager.SharedGameItemManager().AddReward(lstReward);
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogRewardPanel(transform.parent.gameObject);
		DialogRewardPanel panel = go.GetComponent<DialogRewardPanel>();
		panel.Show(lstReward);
	}
	
	private void showErrorMessage(int code)
	{
		string msg = LocalTextManager.SharedTextManager().GetText(727);
		// Return codes 200, 201 and 202 pick texts 731, 732 and 733; any other code keeps text
		// 727.
		if (code == 200)
			msg = LocalTextManager.SharedTextManager().GetText(731);
		else if (code == 201)
			msg = LocalTextManager.SharedTextManager().GetText(732);
		else if (code == 202)
			msg = LocalTextManager.SharedTextManager().GetText(733);
		
		GameObject goA = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
		DialogAlert da = goA.GetComponent<DialogAlert>();
		da.Show(msg, msg, null, null, false, 1.3f);
	}
	
	private List<WZLZRewardItemData> getRewardsInString(string rewardStr)
	{
		List<WZLZRewardItemData> lst = new List<WZLZRewardItemData>();
		return lst;
	}
	
	private void showWaitingIcon()
	{
		iTween.Stop(goWaitingIcon);
		goWaitingIcon.SetActive(true);
		goWaitingCollider.SetActive(true);
		// Spins the icon -360 degrees per second around z, looping linearly; the Stop call before
		// it keeps a second tween from stacking.
		iTween.RotateAdd(goWaitingIcon, iTween.Hash("amount", new Vector3(0,0,-360), "time", 1f, "islocal", true, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}
	
	private void hideWaitingIcon()
	{
		iTween.Stop(goWaitingIcon);
		goWaitingIcon.SetActive(false);
		goWaitingCollider.SetActive(false);
	}
}
