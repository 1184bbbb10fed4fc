/*
 * Stretches the attached sprite and box collider to twice the screen size at start, e.g. 1080x1920
 * becomes 2160x3840, so the mask covers and blocks the whole view; the collider keeps its depth.
 */
using UnityEngine;

public class MaskAutoSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
		int width = Screen.width*2;
		int height = Screen.height*2;

		UISprite spMask = gameObject.GetComponent<UISprite>();				
		if(spMask != null)
		{
			spMask.width = width;
			spMask.height = height;
		}

		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		if(collider != null)
		{
			collider.size = new Vector3(width,height,collider.size.z);
		}
	}
}
