/*
 * Shows a localized last-goals hint with num at a fixed position and plays the sound "last" + num
 * (num 3 plays "last3"). It destroys itself after duration seconds.
 */
using System;
using UnityEngine;

public class DialogLastGoalsHint : MonoBehaviour 
{
	public UILabel lblText;

	public void Show(int num, float duration)
	{
		this.gameObject.transform.localPosition = new Vector3(-300f, 595f, 0f);
		this.lblText.text = LocalTextManager.SharedTextManager().GetText(eLanguageID.LID_LAST_HINT,num.ToString());
		 SoundEffectManager.sharedSoundManager().PlaySoundEffect("last"+num, 0.8f, 0.4f);
		Invoke("destory", duration);
	}

	void destory()
	{
		if (this.gameObject) {
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
