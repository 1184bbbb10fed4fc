/*
 * Replays the listed NGUI tweens from the start whenever the object is enabled, if isEnablePlay is
 * set; Open does the same on demand.
 */
using UnityEngine;

public class TweenControl : MonoBehaviour {

	public bool isEnablePlay;

	public UITweener[] uiTweens;

	void OnEnable()
	{
		if(isEnablePlay) {
			Open();
		}
	}

	void OnDisable()
	{
		if(isEnablePlay) {
			Close();
		}
	}

	public void Open() {
		playFoward(true);
	}

	public void Close() {
	}
	private void playFoward(bool foward) {
		foreach(UITweener tween in uiTweens) {
			if(foward) {
				tween.enabled = true;
				// Rewinds before playing so each enable starts the tween from its first frame.
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
}
