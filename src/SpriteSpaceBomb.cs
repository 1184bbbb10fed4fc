/*
 * Shows a space-bomb special tile with a DragonBones armature. setSpaceBomb binds the tile and
 * builds the armature, which plays an appear animation and switches 0.7s later to a standby loop
 * chosen by bomb type. SetReadyState toggles between the ready and standby animations. Explode
 * plays the type's explode animation and, Duration seconds later, spawns a separate explode effect
 * and destroys this object. GetExplodeDuration gives callers the combined wait.
 */
using UnityEngine;
using DragonBones;
using WuZiLianZhu;

public class SpriteSpaceBomb : SpriteTile {
	public GameObject goArrowNode;
	/// <summary>
	/// Scale applied to the armature's x and y; z keeps the armature's own value.
	/// </summary>
	private float _size = 100f;
	public static float Duration = 0.25f;
	public void setSpaceBomb(WuZiLianZhu.SpecialTile st)
	{
		_currentTile = st;
		createBoneObject();
	}

	void createBoneObject()
	{
		// Disposes any earlier armature so rebinding does not leave two armatures playing.
		if(_armature != null)
		{
			_armature.Dispose();
		}
		_armature = UnityFactory.factory.BuildArmatureComponent("spaceboom");
		_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
		// Order -1 draws the armature behind other renderers with a higher order on the same
		// sorting layer.
		_armature.sortingOrder = -1;

		GameObject go = _armature.gameObject;
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		Vector3 orign = go.transform.localScale;
		go.transform.localScale = new Vector3(_size,_size,orign.z);
		PlayAnim("col_appeir");
		// Invoked by name; the shared appear animation plays first, then SetStandByState picks the
		// loop for the type.
		Invoke("SetStandByState",0.7f);
	}

	public void SetStandByState()
	{
		// Requires setSpaceBomb to have bound a SpecialTile, because the bomb type comes from the
		// model.
		WuZiLianZhu.SpecialTile spaceBomb = (WuZiLianZhu.SpecialTile)_currentTile;
	
		WuZiLianZhu.BombType type = spaceBomb.GetBombType();
		if(type == WuZiLianZhu.BombType.ColEliminate)
		{
			PlayAnim("col");
		}else if(type == WuZiLianZhu.BombType.RowEliminate)
		{
			PlayAnim("row");
		}else if(type == WuZiLianZhu.BombType.SlashEliminate)
		{
			PlayAnim("slash");
		}else if(type == WuZiLianZhu.BombType.BackSlashEliminate)
		{
			PlayAnim("backslash");
		}else{
			// Any other type only logs, so the appear animation stays on screen.
			Debug.LogWarning("UnSupport Space bomb Type");
		}
	}

	public void SetReadyState(bool flag = true)
	{
		WuZiLianZhu.SpecialTile spaceBomb = (WuZiLianZhu.SpecialTile)_currentTile;
		
		WuZiLianZhu.BombType type = spaceBomb.GetBombType();
		if(flag)
		{
			if(type == WuZiLianZhu.BombType.ColEliminate)
			{
				PlayAnim("col_ready");
			}else if(type == WuZiLianZhu.BombType.RowEliminate)
			{
				PlayAnim("row_ready");
			}else if(type == WuZiLianZhu.BombType.SlashEliminate)
			{
				PlayAnim("slash_ready");
			}else if(type == WuZiLianZhu.BombType.BackSlashEliminate)
			{
				PlayAnim("backslash_ready");
			}else{
				Debug.LogWarning("UnSupport Space bomb Type");
			}
		}else{
			if(type == WuZiLianZhu.BombType.ColEliminate)
			{
				PlayAnim("col");
			}else if(type == WuZiLianZhu.BombType.RowEliminate)
			{
				PlayAnim("row");
			}else if(type == WuZiLianZhu.BombType.SlashEliminate)
			{
				PlayAnim("slash");
			}else if(type == WuZiLianZhu.BombType.BackSlashEliminate)
			{
				PlayAnim("backslash");
			}else{
				Debug.LogWarning("UnSupport Space bomb Type");
			}
		}
	}

	/// <summary>
	/// Requests for animation names the armature lacks are ignored, as are calls made before an
	/// armature exists; time is passed to DragonBones as the play count.
	/// </summary>
	public void PlayAnim(string strAnim,int time = -1)
	{
		if (_armature == null)
		{
			return;
		}
		if (_armature.animation.HasAnimation(strAnim))
		{
			_armature.animation.Play(strAnim,time);
		}
	}

	public WuZiLianZhu.SpecialTile GetSpaceBomb()
	{
		return (WuZiLianZhu.SpecialTile)_currentTile;
	}
	
	void OnDestroy()
	{
		if(_armature != null)
		{
			_armature.Dispose();
		}
	}

	public void Explode()
	{
		WuZiLianZhu.SpecialTile spaceBomb = (WuZiLianZhu.SpecialTile)_currentTile;
		
		WuZiLianZhu.BombType type = spaceBomb.GetBombType();
		if(type == WuZiLianZhu.BombType.ColEliminate)
		{
			PlayAnim("col_explode");
		}else if(type == WuZiLianZhu.BombType.RowEliminate)
		{
			PlayAnim("row_explode");
		}else if(type == WuZiLianZhu.BombType.SlashEliminate)
		{
			PlayAnim("slash_explode");
		}else if(type == WuZiLianZhu.BombType.BackSlashEliminate)
		{
			PlayAnim("backslash_explode");
		}else{
			Debug.LogWarning("UnSupport Space bomb Type");
		}

		// Duration is public and static, so changing it moves both this delay and the value
		// GetExplodeDuration reports.
		Invoke("explodeDone",Duration);
	}
	
	void explodeDone()
	{
		// Spawns the effect before Destroy, because the effect reads this object's transform and
		// its parents.
		createExplodeEffect();
		Destroy(gameObject);
	}

	void createExplodeEffect()
	{
		WuZiLianZhu.SpecialTile spaceBomb = (WuZiLianZhu.SpecialTile)_currentTile;
		WuZiLianZhu.BombType type = spaceBomb.GetBombType();
		int x = _currentTile.GetX();
		int y = _currentTile.GetY();
		// Needs a grandparent; putting the effect two levels up keeps it from being destroyed
		// along with this object.
		GameObject parent = gameObject.transform.parent.parent.gameObject;
		Vector3 pos = transform.position;
		SpaceBombExplodeAnim.CreateEffect(type,parent,pos);
	}

	/// <summary>
	/// Example: 0.25 plus the effect's own duration is how long a caller should wait before the
	/// blast is fully over.
	/// </summary>
	public static float GetExplodeDuration()
	{
		return Duration + SpaceBombExplodeAnimMono.Duration;
	}
}
