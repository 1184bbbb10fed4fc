/*
 * Holds a stack of scene GameObjects, each with a ttpSceneControllerBase, whose last entry is the
 * current scene. pushScene pauses the top and enters the new one, popScene exits the top and
 * resumes the one below, and transToScene replaces the top. init must run first, as the list
 * starts null; sharedSceneManager does this on its first call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ttpSceneManager  {
	
	public static ttpSceneManager gSceneManger = null;

	public static ttpSceneManager sharedSceneManager () {
		if (gSceneManger == null) {
			gSceneManger = new ttpSceneManager();
			gSceneManger.init();
		}
		
		return gSceneManger;
	}
	
	private List<GameObject> _sceneList = null;

	public void init () {
		_sceneList = new List<GameObject>();
	}
	
	public void Clear () {
		_sceneList.Clear ();
	}
	
	public GameObject GetCurrentScene () {
		if (_sceneList.Count == 0) {
			return null;
		}
		
		return (GameObject)_sceneList [_sceneList.Count - 1];
	}
	
	public void pushScene (GameObject scene, int para = 0) {
		// An active scene counts as already shown, since the base onPause deactivates paused
		// scenes.
		if (scene == null || scene.activeSelf) {
			return;
		}
		
		if (_sceneList.Count > 0) {
			GameObject prevScene = (GameObject)_sceneList [_sceneList.Count - 1];
			prevScene.GetComponent<ttpSceneControllerBase>().onPause();
		}
		
		_sceneList.Add (scene);
		scene.SetActive (true);
		scene.GetComponent<ttpSceneControllerBase>().onEnter(para);
	}
	
	public void popScene () {
		if (_sceneList.Count > 0) {
			int lastIndex = _sceneList.Count - 1;
			GameObject scene = (GameObject)_sceneList [lastIndex];
            scene.GetComponent<ttpSceneControllerBase>().onExit();
			_sceneList.RemoveAt (lastIndex);
		}
		
		if (_sceneList.Count > 0) {
			GameObject currentScene = (GameObject)_sceneList [_sceneList.Count - 1];
			currentScene.SetActive (true);
			// SendMessage reaches onResume on every script on the object, unlike the direct calls
			// used for pause and exit.
			currentScene.SendMessage ("onResume");
		}
	}
	
	/// <summary>
	/// Has no null or active check; the old top is exited, never paused.
	/// </summary>
	public void transToScene (GameObject scene) {
		if (_sceneList.Count > 0) {
			int lastIndex = _sceneList.Count - 1;
			GameObject curScene = (GameObject)_sceneList [lastIndex];
            curScene.GetComponent<ttpSceneControllerBase>().onExit();
			_sceneList.RemoveAt (lastIndex);
		}
		
		_sceneList.Add (scene);
		scene.SetActive (true);
		scene.GetComponent<ttpSceneControllerBase>().onEnter(0);
	}
}
