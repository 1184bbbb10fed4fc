/*
 * Plays a looping "wave3" DragonBones animation under this object whenever the object is enabled,
 * and stops it when disabled. The armature is built once, on the first enable whose parent is
 * active; later enables replay the existing one.
 */
using UnityEngine;

public class UIChapter5Wave : MonoBehaviour 
{
	private DragonBones.UnityArmatureComponent _armature;
	
	void OnEnable()
	{
		ShowWave();
	}
	
	void OnDisable()
	{
		HideWave();
	}
	
	public void ShowWave()
	{
		if (_armature == null)
		{
			// If the parent is inactive no armature is built, so the next enable tries again.
			if (transform.parent.gameObject.activeSelf == true)
			{
				createWave();
			}
		}
		else 
		{
			_armature.animation.Play(null);
		}
	}
	
	void createWave()
	{
		// Applied as the x and y local scale of the built armature object; z keeps its own value.
		int scale = 122;
		// Builds the armature named "wave" from data the DragonBones factory already holds. If the
		// lookup fails it logs a warning and _armature stays null.
		_armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("wave", null, null, null);
		if (_armature == null)
		{
			Debug.LogWarning("Can NOT Find DragonBone wave ");
			return;
		}
		
		GameObject boneGameObj = (_armature as DragonBones.UnityArmatureComponent).gameObject;
		boneGameObj.transform.parent = gameObject.transform;
		boneGameObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		boneGameObj.transform.localEulerAngles = Vector3.zero;
		Vector3 localScale = boneGameObj.transform.localScale;
		boneGameObj.transform.localScale = new Vector3(scale, scale, localScale.z);

		_armature.sortingLayerName = WZLZDefine.GameScene01Layer;
		_armature.sortingOrder = -1; //wave渲染在盘面后

		_armature.animation.Play("wave3");
	}

	void HideWave()
	{
		if (_armature != null)
		{
			// Stops without destroying, so the armature built in createWave is reused on the next
			// enable.
			_armature.animation.Stop(null);
		}
	}
}
