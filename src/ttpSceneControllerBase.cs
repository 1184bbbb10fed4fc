/*
 * Scene component for ttpSceneManager: onPause and onExit deactivate the GameObject, and addChild
 * parents another object under it with local position and scale.
 */
using UnityEngine;

public class ttpSceneControllerBase : MonoBehaviour {
	
	public virtual void onEnter (int para) {
	}
	
	public virtual void onExit () {
		gameObject.SetActive (false);
	}
	
	public virtual void onResume () {
	}
	
	public virtual void onPause () {
		gameObject.SetActive (false);
	}
	
	protected void addChild (GameObject go, Vector3 pos, Vector3 scale) {
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
	}
}
