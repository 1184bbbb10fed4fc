/*
 * Plays a one-shot space-bomb explosion animation and then destroys its own GameObject. Play
 * builds a fresh DragonBones armature as a child, plays "spaceboom" once, and rotates this object
 * to match the bomb's line direction. createBoneObject schedules destorySelf after Duration
 * seconds. OnDestroy disposes whichever armature is still held.
 */
using UnityEngine;
using WuZiLianZhu;
using DragonBones;

public class SpaceBombExplodeAnimMono : MonoBehaviour

{
	DragonBones.UnityArmatureComponent _armature;

	/// <summary>
	/// Uniform x/y scale applied to the armature's GameObject.
	/// </summary>
	float _size = 260f;

	/// <summary>
	/// Lifetime in seconds: the delay before destorySelf removes the object. Being static, callers
	/// can read it without an instance.
	/// </summary>
	public static float Duration = 0.67f;

	public SpaceBombExplodeAnimMono()
	{

	}

	public void Play(WuZiLianZhu.BombType type)
	{
		createBoneObject();

		// The armature is a child of this transform, so rotating this object turns the effect.
		// RowEliminate keeps the default 0° (horizontal), ColEliminate turns 90°, and the diagonal
		// types turn ±45°. Any other bomb type leaves the rotation unchanged.
		switch(type)
		{
		case WuZiLianZhu.BombType.RowEliminate:
			{
				break;
			}
		case WuZiLianZhu.BombType.ColEliminate:
			{
				transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				break;
			}
		case WuZiLianZhu.BombType.SlashEliminate:
			{
				transform.localEulerAngles = new Vector3(0f, 0f, 45f);
				break;
			}
		case WuZiLianZhu.BombType.BackSlashEliminate:
			{
				transform.localEulerAngles = new Vector3(0f, 0f, -45f);
				break;
			}
		}
	}

	void createBoneObject()
	{
		// Disposing any earlier armature first stops repeated calls from leaving orphaned
		// armatures behind.
		if(_armature != null)
		{
			_armature.Dispose();
		}

		_armature = UnityFactory.factory.BuildArmatureComponent("spaceboomEffect");
		_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
		// Order 10 puts the explosion above the ball armatures, which these scripts give order 0
		// in the same layer.
		_armature.sortingOrder = 10;
        GameObject goBoneObject = _armature.gameObject;
		goBoneObject.transform.parent = this.gameObject.transform;
		goBoneObject.transform.localPosition = Vector3.zero;
		Vector3 oldLocalScale = goBoneObject.transform.localScale;
        goBoneObject.transform.localScale = new Vector3(_size, _size, oldLocalScale.z);
		_armature.animation.Play("spaceboom", 1);

		// Destruction is timed by Duration, not by an animation-complete event, so Duration must
		// cover the "spaceboom" clip length.
		Invoke("destorySelf", SpaceBombExplodeAnimMono.Duration);
	}

	void destorySelf()
	{
		Destroy(this.gameObject);
	}

	void OnDestroy()
	{
		if(_armature != null)
		{
			_armature.Dispose();
		}
	}
}
