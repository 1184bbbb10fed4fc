/*
 * Pops a tooltip beside a stage point that lists the star, rainbow and wing counts the stage
 * needs, showing only the nonzero ones. Its layout mirrors depending on the point's x position,
 * and its background grows with the row count. It closes itself after 1.2 s or on a tap or drag of
 * the close button.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogStageCondition : NORDETIADialogBase
{
	public GameObject nodeStar;
	public GameObject nodeRainbow;
	public GameObject nodeWing;
	public UILabel lblStar;
	public UILabel lblRainbow;
	public UILabel lblWing;
	public GameObject nodeAnchor;
	public UISprite spBg;
	public GameObject goCloseBtn;
	/// <summary>
	/// _closing makes the timed close and the user close run the base close only once.
	/// </summary>
	private bool _closing;
	
	public void Show(int stageID, Vector3 pos, WZLZStageDifficulty difficulty)
	{
		UIEventListener.Get(goCloseBtn).onClick = btnCloseClick;
		UIEventListener.Get(goCloseBtn).onDragStart = btnCloseClick;
		
		StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageID, difficulty);
		nodeStar.SetActive(config.starNeed > 0);
		nodeRainbow.SetActive(config.rainbowNeed > 0);
		nodeWing.SetActive(config.wingNeed > 0);
		lblStar.text = "x" + config.starNeed;
		lblRainbow.text = "x" + config.rainbowNeed;
		lblWing.text = "x" + config.wingNeed;
		
		// Points past x = 350 place the box 30 units to their left with a mirrored background;
		// other points place it 30 units to the right. Both cases sit 66 units above.
		if (pos.x > 350)
		{
			gameObject.transform.localPosition = pos + new Vector3(-30, 66, 0);
			nodeAnchor.transform.localPosition = new Vector3(-130, 32, 0);
			spBg.flip = UIBasicSprite.Flip.Horizontally;
		}
		else
		{
			gameObject.transform.localPosition = pos + new Vector3(30, 66, 0);
			nodeAnchor.transform.localPosition = new Vector3(130, 32, 0);
			spBg.flip = UIBasicSprite.Flip.Nothing;
		}
		
		gameObject.transform.localScale = Vector3.one;
		
		updateIconPos();
		doShowDialog();
		Invoke("delayClose", 1.2f);
	}
	
	private void updateIconPos()
	{
		// Rows stack upward in 60-unit steps in wing, rainbow, star order, with the title above
		// them. With all three shown, the title sits at y = 180 and the background is 320 high.
		int currentY = 0;
		int h = 60;
		
		if (nodeWing.activeSelf == true)
		{
			nodeWing.transform.localPosition = new Vector3(nodeStar.transform.localPosition.x, currentY, 0);
			currentY+=h;
		}
		
		if (nodeRainbow.activeSelf == true)
		{
			nodeRainbow.transform.localPosition = new Vector3(nodeStar.transform.localPosition.x, currentY, 0);
			currentY+=h;
		}
		
		if (nodeStar.activeSelf == true)
		{
			nodeStar.transform.localPosition = new Vector3(nodeStar.transform.localPosition.x, currentY, 0);
			currentY+=h;
		}
		
		lblTitle.transform.localPosition = new Vector3(nodeStar.transform.localPosition.x, currentY, 0);
		
		spBg.height = 140 + currentY;
	}
	
	private void delayClose()
	{
		btnCloseClick(gameObject);
	}

	public override void btnCloseClick(GameObject go)
	{
		if (_closing)
			return;
		
		_closing = true;
		base.btnCloseClick(go);
	}
}
