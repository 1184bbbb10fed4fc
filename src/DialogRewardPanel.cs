/*
 * Shows earned rewards as a grid of items that pop in one after another, with a title and a sound.
 * Show stores the close callback in hs, builds one item per reward, sizes the panel for the count,
 * then starts the staggered scale-in.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

public class DialogRewardPanel : NORDETIADialogBase
{
	public GameObject goGrid;
	public GameObject prefabItemInReward;
	public UISprite spBg;
	public UISprite spBgInside;
	
	//Instantiate item for rewards
	public void Show (List<WZLZRewardItemData> lstRewards, NORDETIATools.commonCallback cbClose = null, string strTitle = null)
	{
		doShowDialog ();
		hs = cbClose;
		List<GameObject> lstRewardItemObjs = refresh (lstRewards);
		playRewardAnim (lstRewardItemObjs);
		
		if (strTitle != null) {
			lblTitle.text = strTitle;
		} else {
			// Text 101 is the title when none is passed.
			lblTitle.text = LocalTextManager.SharedTextManager ().GetText (101);
		}
		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Gain", 0.9f, 0.3f);
	}
	
	
	//---------------------
	private List<GameObject> refresh (List<WZLZRewardItemData> lstRewards)
	{
		var lstRewardItemObjs = new List<GameObject>();
		NORDETIATools.clearNode (goGrid);
		foreach (WZLZRewardItemData aData in lstRewards) {
			GameObject itemObj = NGUITools.AddChild (goGrid, prefabItemInReward);
			ItemInWareHouse item = itemObj.GetComponent< ItemInWareHouse > ();
			item.Init (aData._type, null, aData._count, false, false, true);
			lstRewardItemObjs.Add (itemObj);
		}
		UIGrid uiGrid = goGrid.GetComponent< UIGrid > ();
		uiGrid.Reposition ();
		// Four or more rewards shrink the grid to 0.8, but only more than four raise both
		// backgrounds to 480, so exactly four gets the smaller scale with the 350 background.
		if (lstRewards.Count >= 4) {
			uiGrid.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		} else {
			uiGrid.transform.localScale = Vector3.one;
		}
		
		if (lstRewards.Count > 4) {
			spBg.height = 480;
			spBgInside.height = 480;
		} else {
			spBg.height = 350;
			spBgInside.height = 350;
		}
		return lstRewardItemObjs;
	}
	
	private void playRewardAnim (List<GameObject> lstRewardObjs)
	{
		// Item n starts after 0.47 + 0.15 * n seconds, so the third (n = 2) starts at 0.77, and
		// grows from zero to full size over 0.28 seconds.
		float delay = 0.47f;
		float perDelayCount = 0.15f;
		foreach (GameObject item in lstRewardObjs) {
			item.transform.localScale = Vector3.zero;
			iTween.ScaleTo (item, iTween.Hash ("scale", Vector3.one, "islocal", true, "delay", delay, "time", 0.28f, "easetype", iTween.EaseType.easeOutBack));
			delay += perDelayCount;
		}
		
	}
}
