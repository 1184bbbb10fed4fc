/*
 * Shows a plain result dialog with a win or fail title and the score, and optionally the stage
 * reward, which is granted as soon as the dialog is shown. The callback goes into hr before the
 * dialog opens.
 */
using System;


using UnityEngine;

using WuZiLianZhu;

public class DialogGameResult : TTPDialogBase
{
	public UILabel lblScore;
	public GameObject goNodeReward;
	public UILabel lblRewardNum;
	public	UISprite spriteIcon;

	public void Show(bool isWin, int score, bool isDisplayReward, int stageId, NorvaLin.TTPTools.commonCallback cb)
	{
		this.hr = cb;
		lblTitle.text = (isWin == true ? "Success" : "Fail");
		lblScore.text = "Score: " + score;
		
		if(isDisplayReward == true)
		{
			goNodeReward.SetActive(true);
			// Looked up at Normal difficulty. Type 1 adds gold and type 2 adds gems; any other
			// type grants nothing and leaves the icon unchanged, though the amount label is still
			// set.
			StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfig(stageId, WZLZStageDifficulty.Normal);
			if(config.rewardItem == 1)
			{
				spriteIcon.spriteName = "item_coin";
				spriteIcon.width = 50;
				spriteIcon.height = 50;
				
				WZLZDataManager.Instance().AddGold((UInt32)config.rewardNum);
			}else if(config.rewardItem == 2)
			{
				spriteIcon.spriteName = "item_diamond";
				spriteIcon.width = 60;
				spriteIcon.height = 60;
				
				WZLZDataManager.Instance().AddGem((UInt32)config.rewardNum);
			}
			lblRewardNum.text = "" + config.rewardNum;
		}
		else
		{
			goNodeReward.SetActive(false);
		}
		doShowDialog();
	}
	public override void btnOkClick (GameObject go)
	{
		base.btnOkClick (go);
	}
}
