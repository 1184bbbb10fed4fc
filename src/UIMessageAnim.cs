/*
 * A self-closing message: it opens, closes after delayClose seconds, and is destroyed after
 * delayDestory seconds.
 */
using UnityEngine;

public class UIMessageAnim : UIAnimPlay {
	public float delayClose = 2f;
	public float delayDestory = 3f;
	
	public void PlayOpen()
	{
		PlayerUIEnter();
		// Invoke calls PlayerUIExit by name; with the default values, closing starts at 2 s and
		// the object is destroyed at 3 s.
		Invoke("PlayerUIExit", delayClose);
		GameObject.Destroy(this.gameObject, delayDestory);
	}
}
