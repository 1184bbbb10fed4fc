/*
 * On Start, checks that the assigned root carries a UIRoot and, if so, logs the display resolution
 * and DPI without changing anything. A static helper reads the editor's game view size by
 * reflection.
 */
using UnityEngine;
using System;
using System.Reflection;

public class WZLZScreenManager : MonoBehaviour {
	
	public UnityEngine.GameObject goUIRoot;		//生成UIRoot节点

	// Use this for initialization
	void Start () 
	{
		if(goUIRoot == null)
		{
			Debug.LogWarning("Can not Find UIRoot !");
			return;
		}
		UIRoot uiRoot = goUIRoot.GetComponent<UIRoot>();
		if(uiRoot == null)
		{
			Debug.LogWarning("Cant Find UIRoot Component !");
			return;
		}
		
		int width = UnityEngine.Screen.currentResolution.width;
		int height = UnityEngine.Screen.currentResolution.height;
		float dpi = UnityEngine.Screen.dpi;
		
		TTPLogger.Log("width:" + width + " height:" + height + " Dpi: " + dpi);
	}

	void Update()
	{
	}
	
	public static Vector2 GetMainGameViewSize()
	{
		// The type is looked up by name through reflection, so it is found only where the
		// UnityEditor assembly is loaded.
		Type T = Type.GetType("UnityEditor.GameView,UnityEditor");
		MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView",BindingFlags.NonPublic|BindingFlags.Static);
		System.Object Res = GetSizeOfMainGameView.Invoke(null,null);
		return (Vector2)Res;
	}
}
