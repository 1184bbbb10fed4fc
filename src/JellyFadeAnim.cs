/*
 * Plays a one-shot DragonBones "icebroken" animation centred on this object. Play builds a fresh
 * armature as a child, scaled by _size and sorted above the ball layer, and the armature is
 * disposed when a newer one replaces it or this object is destroyed.
 */
using UnityEngine;
using WuZiLianZhu;
using DragonBones;

public class JellyFadeAnim : MonoBehaviour
{
	public static float Duration = 0.67f;
	private UnityArmatureComponent _armature;
	private float _size = 140;
	
	public void Play()
	{
		createBoneObject();
	}
	
	private void createBoneObject()
	{
		// Disposing the previous armature first means repeated Play calls keep only one armature
		// alive under this object.
		if (_armature != null)
		{
			_armature.Dispose(true);
		}
		
		_armature = UnityFactory.factory.BuildArmatureComponent("icebroken");
		_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
		_armature.sortingOrder = 10;
		
		var armatureGameObj = _armature.gameObject;
		armatureGameObj.transform.parent = gameObject.transform;
		armatureGameObj.transform.localPosition = Vector3.zero;
		Vector3 lc = armatureGameObj.transform.localScale;
		armatureGameObj.transform.localScale = new Vector3(_size,_size,lc.z);
		
		// The second argument is the play count, so the clip runs once instead of looping.
		_armature.animation.Play("icebroken2", 1);
	}
	
	private void destorySelf()
	{
		Destroy(gameObject);
	}
	
	private void OnDestroy()
	{
		if (_armature != null)
		{
			_armature.Dispose(true);
		}
	}
}
