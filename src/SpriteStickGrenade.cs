/*
 * Shows a stick-grenade tile that moves like the other movable tiles and keeps _stickGrenade and
 * the base _currentTile in step. Explode spawns a pooled blast animation and a pooled blast effect
 * under a given parent, then destroys itself. DelayMixGrenadeAnim hides the sprite at zero scale
 * and, after a delay, plays open and shake animations, optionally with the blast effect at its
 * centre.
 */
using UnityEngine;

public class SpriteStickGrenade : WuZiLianZhu.SpriteMovableTile 
{
	private WuZiLianZhu.SpecialTile _stickGrenade;
	
	public void SetStickGrenade(WuZiLianZhu.SpecialTile st)
	{
		_stickGrenade = st;
		_currentTile = st;
	}
	
	public WuZiLianZhu.SpecialTile GetStickGrenade()
	{
		return _stickGrenade;
	}

	public void SetDestinationStat(WuZiLianZhu.SpecialTile bomb)
	{
		// Half-transparent, with its collider switched off so the destination marker cannot be
		// tapped or dragged.
		UISprite sp = goSprite.GetComponent<UISprite>();
		Color c;
		c = Color.white;
		c.a = 0.5f;
		sp.color = c;
		
		goCollider.SetActive(false);
	}

	public void Explode(GameObject parent)
	{
		createBoomAnim(parent);
		createBoomEffect(parent);
		// The effects were created under parent, so they outlive this object and go back to the
		// pool on their own timers.
		Destroy(gameObject);
	}

	private void createBoomEffect(GameObject parent)
	{
		GameObject goAtkEffect = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenadeAtkEffect;
		GameObject go = ObjectPoolManager.CreatePooled(parent,goAtkEffect,true);
		// Copies this sprite's local position, which places the effect correctly only when parent
		// uses the same space as this sprite's parent.
		go.transform.localPosition = gameObject.transform.localPosition;

		float duration = 2.0f;

		ObjectPoolManager.DestroyPooled(go,duration);
	}

	private void createGenerateEffect()
	{
		GameObject goAtkEffect = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenadeAtkEffect;
		GameObject go = ObjectPoolManager.CreatePooled(gameObject,goAtkEffect,true);
		go.transform.localPosition = Vector3.zero;
		
		float duration = 2.0f;
		
		ObjectPoolManager.DestroyPooled(go,duration);
	}
	
	private void createBoomAnim(GameObject parent)
	{
		GameObject goAtk = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenadeAtk;
		GameObject go = ObjectPoolManager.CreatePooled(parent,goAtk,true);
		go.transform.localPosition = gameObject.transform.localPosition;
		
		float duration = 0.6f;
		
		// The pooled object goes back to the pool after 0.6s; the effect above stays for 2s.
		ObjectPoolManager.DestroyPooled(go,duration);
	}

	public override void SetPos(WuZiLianZhu.TileBase b)
	{
		_currentTile = b;
		// Also moves the model tile, so SetStickGrenade must have run first.
		_stickGrenade.SetPos(b);
	}

	public void DelayMixGrenadeAnim(float delay,bool isPlayEffect)
	{
		// Zero scale hides the grenade until the delayed open animation scales it in.
		anim.transform.localScale = Vector3.zero;
		Invoke("mixGrenadeAnim",delay);
		if(isPlayEffect)
		{
			Invoke("createGenerateEffect",delay);
		}
	}

	private void mixGrenadeAnim()
	{
		PlaySpriteAnimation(WuZiLianZhu.SpriteAnimationType.Open,0.18f);
		PlaySpriteAnimation(WuZiLianZhu.SpriteAnimationType.Shake,0.48f);
	}

}
