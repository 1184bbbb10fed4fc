/*
 * Shows the first resource the player still lacks for a stage, checked as star, then rainbow, then
 * wing, with its required count. It closes itself after 1.8 s or on a tap or drag of the close
 * button.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogStageConditionNew : NORDETIADialogBase
{
	public UILabel lblCount;
	public UILabel lblText;
	public UISprite spResource;
	public GameObject goCloseBtn;
	
	private bool _closing;
	
	public void Show(int stageID, WZLZStageDifficulty difficulty)
	{
		UIEventListener.Get(goCloseBtn).onClick = btnCloseClick;
		UIEventListener.Get(goCloseBtn).onDragStart = btnCloseClick;
		
		StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageID, difficulty);
		lblText.text = LocalTextManager.SharedTextManager().GetText(175);
		int playerStar =  WZLZDataManager.Instance().GetStarCount();
		int playerRainbow =  WZLZDataManager.Instance().GetRainbowCount();
		int playerWing =  WZLZDataManager.Instance().GetWingCount();
		if (config.starNeed > playerStar)
		{
			spResource.spriteName = "NewStar";
			lblCount.text = config.starNeed.ToString();
		}
		else if (config.rainbowNeed > playerRainbow)
		{
			spResource.spriteName = "NewRainbow";
			lblCount.text = config.rainbowNeed.ToString();
		}
		else
		{
			spResource.spriteName = "NewWing";
			lblCount.text = config.wingNeed.ToString();
		}
		spResource.MakePixelPerfect();
		
		gameObject.transform.localScale = Vector3.one;
		
		doShowDialog();
		Invoke("delayClose", 1.8f);
	}
	
	private void delayClose()
	{
		btnCloseClick(gameObject);
	}

	public override void btnCloseClick(GameObject go)
	{
		if (_closing)
			return;
		
		// Keeps the timed close and a user close from both running the base close.
		_closing = true;
		base.btnCloseClick(go);
	}
}
