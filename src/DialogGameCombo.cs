/*
 * Places a combo banner at a fixed position and picks sprite "Combo" + (num - 1), so num 3 shows
 * "Combo2". It enlarges the banner 1.7× and destroys it after duration seconds.
 */
using System;
using UnityEngine;

public class DialogGameCombo : MonoBehaviour 
{
	public UISprite spLabel;

	public void Show(int num, float duration)
	{
		this.gameObject.transform.localPosition = new Vector3(-300f, 595f, 0f);
		this.spLabel.spriteName = "Combo" + (num - 1);
		this.spLabel.MakePixelPerfect();
		this.spLabel.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
		Invoke("destory", duration);

	}


	void destory()
	{
		if (this.gameObject) {
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
