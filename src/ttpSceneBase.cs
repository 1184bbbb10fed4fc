/*
 * Passes onEnter with its parameter to the 2D and 3D scene controllers, skipping any that is null;
 * the other lifecycle hooks and addChild do nothing here.
 */
using UnityEngine;

public class ttpSceneBase {
	
	private ttpSceneControllerBase _2DScene = null;
	private ttpSceneControllerBase _3DScene = null;
	
	public virtual void onEnter (int para) {
		if (_2DScene != null)
			_2DScene.onEnter(para);
		if (_3DScene != null)
			_3DScene.onEnter(para);
	}
	
	public virtual void onExit () {
	}
	
	public virtual void onResume () {
	}
	
	public virtual void onPause () {
	}
	
	protected void addChild (GameObject go, Vector3 pos, Vector3 scale) {
	}
}
