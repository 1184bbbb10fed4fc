/*
 * A standalone progress bar that maps a fraction to sprite width out of 570 pixels and hides the
 * sprite at or below zero. SetProgressPercentAnim tweens from the current width through iTween,
 * which calls SetProgressPercent on each update. A target of exactly zero is applied at once
 * instead. Every method returns early when sprtProgress is unassigned.
 */
using UnityEngine;
using System.Collections;

using NorvaLin;
using WuZiLianZhu;

public class UIStageProgress : MonoBehaviour
{
	public UISprite sprtProgress;
	private const float ProgressMaxLength=570;
	
	public void SetProgressPercentAnim(float percent)
	{
		iTween.Stop(gameObject);
		if(sprtProgress == null)
		{
			return;
		}
		
		// Skips the tween, so the bar empties and hides immediately.
		if(percent == 0) {
			SetProgressPercent(0);
			return;
		}
		
		float from = sprtProgress.width/ProgressMaxLength;
		Hashtable ht = iTween.Hash("from", from, "to", percent,
			"time", 0.5f,"onupdate", "SetProgressPercent", "oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, ht);
	}

	public void SetProgressPercent(float percent)
	{
		if(sprtProgress == null)
		{
			return;
		}
		if(percent > 1f)
			percent = 1f;
		
		if(percent <= 0) {
			percent = 0;
			sprtProgress.width = 0;
			sprtProgress.gameObject.SetActive(false);
			return;
		}
		sprtProgress.gameObject.SetActive(true);

		float val = ProgressMaxLength * percent;
		
		sprtProgress.width = (int)val;
	}
	
	public void PlayGoalsCompleteAnim (float delay = 0.7f)
	{
		Invoke("playGoalsCompleteAnim", delay);
	}
	
	void playGoalsCompleteAnim()
	{
		if(sprtProgress == null)
		{
			return;
		}	
		GameObject go = sprtProgress.gameObject;
		float time = 0.5f;
			
		go.transform.localEulerAngles =  new Vector3(0, 0, 0);
		iTween.RotateAdd(go,new Vector3(0f, 450f, 0f), time);
			
		Invoke("rotationOver", time);
	}
	
	void rotationOver()
	{
		if(sprtProgress == null)
		{
			return;
		}			
		GameObject go = sprtProgress.gameObject;
		go.transform.localScale = new Vector3(0,0,0);
	}
}
