/*
 * Tool button for swapping two tiles. Setting FirstSelectTile or SecondSelectTile shows a portal
 * armature over the chosen tile, and setting either to null stops and hides that portal. Each
 * portal is built on first use and then reused: later selections replay it, move it and reactivate
 * it. ClearAndReset hides both portals by clearing the two selections.
 */
using UnityEngine;
using DragonBones;
using WuZiLianZhu;

public class SpriteChangePlace : GameToolBase
{
	private SpriteTile _firstSelectTile;
	private SpriteTile _secondSelectTile;

	private UnityArmatureComponent _armatureFirstEffect;
	private UnityArmatureComponent _armatureSecondEffect;

	public SpriteTile FirstSelectTile
	{
		get
		{
			return _firstSelectTile; 
		}
		set
		{
			
			_firstSelectTile = value;
			// The field is stored before the effect call, because the effect reads
			// _firstSelectTile for its position.
			if (value != null)
			{
				PlayFirstPlaceEffect(true);
			}
			else
			{
				PlayFirstPlaceEffect(false);
			}
		}
	}
	public SpriteTile SecondSelectTile
	{
		get
		{
			return _secondSelectTile; 
		}
		set
		{
			_secondSelectTile = value;
			if (value != null)
			{
				PlaySecondPlaceEffect(true);
			}
			else
			{
				PlaySecondPlaceEffect(false);
			}
		}
	}

	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.ChangePlace;
	}

	private void PlayFirstPlaceEffect(bool isOpen)
	{
		if (isOpen)
		{
			if (_armatureFirstEffect == null)
			{
				_armatureFirstEffect = createEffect();
				_armatureFirstEffect.gameObject.name = "FirstProtal";
			} else {
				// Passing null replays the armature's existing animation instead of naming one,
				// restarting a portal that was stopped when hidden.
				_armatureFirstEffect.animation.Play(null);
			}
			
			_armatureFirstEffect.gameObject.transform.position = _firstSelectTile.transform.position;
			_armatureFirstEffect.gameObject.SetActive(true);
		}
		else
		{
			if (_armatureFirstEffect!=null)
			{
				_armatureFirstEffect.animation.Stop();
				_armatureFirstEffect.gameObject.SetActive(false);
			}
		}
	}

	private void PlaySecondPlaceEffect(bool isOpen)
	{
		if (isOpen)
		{
			if (_armatureSecondEffect == null)
			{
				_armatureSecondEffect = createEffect();
				_armatureSecondEffect.gameObject.name = "SecondProtal";
			} else {
				_armatureSecondEffect.animation.Play(null);
			}

			_armatureSecondEffect.gameObject.transform.position = _secondSelectTile.transform.position;
			_armatureSecondEffect.gameObject.SetActive(true);
		}
		else
		{
			if (_armatureSecondEffect != null)
			{
				_armatureSecondEffect.animation.Stop();
				_armatureSecondEffect.gameObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Goes through the setters, so both portals are stopped and hidden, not only the references
	/// cleared.
	/// </summary>
	public void ClearAndReset()
	{
		FirstSelectTile = null;
		SecondSelectTile = null;
	}

	/// <summary>
	/// Builds the Portal armature as a sibling of this button, scales it to 120 in x and y while
	/// keeping z, and puts it on the highlight sorting layer. It returns null when the factory
	/// builds nothing.
	/// </summary>
	private UnityArmatureComponent createEffect()
	{
		int unitySize = 120;
		UnityArmatureComponent armatureWand = UnityFactory.factory.BuildArmatureComponent("Portal");
		if (armatureWand == null)
		{
			Debug.LogWarning("Can NOT Find DragonBone Small_Finger ");
			return null;
		}
		GameObject armatureObj = armatureWand.gameObject;
		
		armatureObj.transform.parent = gameObject.transform.parent;
		Vector3 lc = armatureObj.transform.localScale;
		armatureObj.transform.localScale = new Vector3(unitySize,unitySize,lc.z);
		
		armatureWand.sortingLayerName = WZLZDefine.HightLightLayer1;
		armatureWand.animation.Play("Portal");

		return armatureWand;
	}

}
