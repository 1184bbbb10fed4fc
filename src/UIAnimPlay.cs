/*
 * Wraps an Animator so that UI panels can play named Open, Close, Shake and Default states.
 */
using UnityEngine;

public class UIAnimPlay : MonoBehaviour {

	public Animator _anim;
	
	/// <summary>
	/// When no Animator is assigned, falls back to one on the same GameObject and logs an error if
	/// none is found.
	/// </summary>
	private void Awake()
	{
		if(_anim == null)
		{
			_anim = gameObject.GetComponent<Animator>();
			if(!_anim)
			{
				Debug.LogError("Animator Not Find:" + gameObject.name);
			}
		}
	}
	
	/// <summary>
	/// Each play method re-enables the Animator first, because SetDefaultAnim leaves it disabled.
	/// </summary>
	public virtual void PlayerUIEnter()
	{
		_anim.enabled = true;
		_anim.Play("Open");
	}
	
	public virtual void PlayerUIExit()
	{
		_anim.enabled = true;
		_anim.Play("Close");
	}
	
	public virtual void PlayerUIShake()
	{
		_anim.enabled = true;
		_anim.Play("Shake");
	}
	
	public virtual void SetDefaultAnim()
	{
		this.gameObject.transform.localScale = Vector3.one;
		_anim.enabled = false;
		_anim.Play("Default");
	}

}
