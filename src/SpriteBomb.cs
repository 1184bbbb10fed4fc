/*
 * Displays a bomb tile and runs its explosion sequence. SetBomb binds the SpecialTile, swaps the
 * static sprite for a DragonBones armature, and picks the idle animation from the bomb type. After
 * a move or on request, Explode scales the bomb up and then calls scaleDone. scaleDone hands the
 * type, board position and a parent container to ExplodeAnim and destroys this bomb. _bombTile is
 * shared by SetBomb, scaleDone and SetPos, so SetBomb must run before them.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteBomb : SpriteMovableTile
{
    /// <summary>
    /// Model tile for this bomb, kept alongside _currentTile for its bomb-specific API.
    /// </summary>
    SpecialTile _bombTile;

    /// <summary>
    /// Seconds the pre-explosion scale-up lasts; it also serves as the sound-effect argument in
    /// Explode.
    /// </summary>
    const float scaleDuration = 0.8f;
    /// <summary>
    /// Seconds allowed for the explosion effect, counted only in the duration getters below.
    /// </summary>
    const float effectDuration = 0.6f;

    public SpriteBomb()
        : base()
    {

    }
    
    /// <summary>
    /// Binds a bomb model and rebuilds its view, so it can be called again to retarget the same
    /// sprite.
    /// </summary>
    public void SetBomb(SpecialTile bomb)
    {
        _currentTile = bomb;
        _bombTile = bomb;
        UISprite sprite = goSprite.GetComponent<UISprite>();
        
        BombType type = _bombTile.GetBombType();
        // The static sprite is hidden and the armature becomes the visible bomb.
        goSprite.SetActive(false);
		// An existing armature is disposed before a new one is built, so re-binding never stacks
		// two armatures.
		if(_armature != null)
		{
			clearDragonObject();
		}
		createBombDragonBone();
		// Each line direction has its own clip. Any other bomb type falls back to "bomb", and
		// PlayAnim skips any name the armature lacks.
		if(type == BombType.ColEliminate)
		{
			PlayAnim("bomb_col");
		}
		else if(type == BombType.RowEliminate)
		{
			PlayAnim("bomb_row");
		}
		else if(type == BombType.SlashEliminate)
		{
			PlayAnim("bomb_slash");
		}
		else if(type == BombType.BackSlashEliminate)
		{
			PlayAnim("bomb_backslash");
		}
		else
		{
			PlayAnim("bomb");
		}

        sprite.MakePixelPerfect();
    }

    public SpecialTile GetBomb()
    {
        return _bombTile;
    }

    /// <summary>
    /// Total explosion time: 0.8 + 0.6 = 1.4 seconds.
    /// </summary>
    public static float GetExplodeDuration()
    {
        return scaleDuration + effectDuration;
    }

    /// <summary>
    /// Returns the same 1.4 seconds as GetExplodeDuration.
    /// </summary>
    public static float GetSpaceBombDuration()
    {
        return scaleDuration + effectDuration;
    }

    /// <summary>
    /// Shows the bomb as a half-transparent preview at a move's target. The collider is disabled so
    /// the preview cannot be clicked.
    /// </summary>
    public void SetDestinationStat(SpecialTile bomb)
    {
        SetBomb(bomb);
        UISprite sprite = goSprite.GetComponent<UISprite>();
        Color c = new Color();
        c = Color.white;
        c.a = 0.5f;
        sprite.color = c;

        goCollider.SetActive(false);
    }

    /// <summary>
    /// What follows a finished move depends on the WZLZDefine.BombCanExplodeSelfAfterMove flag:
    /// either the bomb explodes at once or it becomes clickable again.
    /// </summary>
    protected override void moveToDone(ClearResult cr)
    {
        if(WZLZDefine.BombCanExplodeSelfAfterMove)
        {
            Explode(cr);
        }
        else
        {
            SetIsClickable(true);
        }
    }
    
    public void Explode(ClearResult cr)
    {
        // With no clear result the bomb is removed without sound or animation.
        if(cr == null)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        SoundEffectManager.sharedSoundManager().PlaySoundEffect("Explosion01", 0.7f, scaleDuration);

        // Scales goScale to 1.2× over 0.8 s with an accelerating ease. iTween then calls scaleDone
        // on this GameObject and passes cr through.
        iTween.ScaleTo(goScale, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1f), 
                                              "islocal", true,
                                              "time", scaleDuration, 
                                              "oncomplete", "scaleDone", 
                                              "oncompleteparams", cr, 
                                              "oncompletetarget", this.gameObject, 
                                              "easetype", iTween.EaseType.easeInQuart));


    }

    void scaleDone(ClearResult cr)
    {
        BombType type = _bombTile.GetBombType();
        int x = _bombTile.GetX();
        int y = _bombTile.GetY();

        // The explosion is parented two levels up rather than under the bomb. Because of that, the
        // Destroy below does not take the explosion with it.
        GameObject parent = this.gameObject.transform.parent.parent.gameObject;
        Vector3 pos = transform.localPosition;
        // ExplodeAnim is created only for what its constructor does; the reference is not kept.
        ExplodeAnim animScript = new ExplodeAnim(type, parent, pos, x , y);

        Destroy(this.gameObject);
    }

    void explodeDone()
    {
        GameObject.Destroy(this.gameObject);
    }

    void playExplodeAnim(ClearResult cr)
    {
        // Adds one effect per affected tile as a child of the bomb. Each effect is placed relative
        // to the bomb by getEffectPos.
        GameObject goEffect = WZLZSpriteFactory.sharedPrefabManager().prefabBombEffect;

        foreach(TileBase tb in cr.lstEffectTile)
        {
            GameObject spriteEffect = NGUITools.AddChild(this.gameObject, goEffect);
            spriteEffect.transform.localPosition = getEffectPos(tb);
        }
    }

    void createBoomEffect(Vector3 pos, float delay)
    {
        // The boom effect goes under the same grandparent as the explosion, so it outlives this
        // bomb.
        GameObject parent = this.gameObject.transform.parent.parent.gameObject;

        GameObject goPrefabBoom = WZLZSpriteFactory.sharedPrefabManager().prefabBoomEffect;
        GameObject goBoomEffect = NGUITools.AddChild(parent, goPrefabBoom);

        goBoomEffect.transform.localPosition = pos;

       WZLZBoomEffect boom = goBoomEffect.GetComponent<WZLZBoomEffect>();
       boom.Show(delay);
    }

    Vector3 getEffectPos(TileBase tb)
    {
        Vector3 bombPos = transform.localPosition;
        Vector3 effectPos = WZLZGameSceneController.GetPosByTile(tb);

        // Offset from the bomb to the tile, for children of the bomb. Example: bomb at (100,0) and
        // tile at (160,0) give (60,0).
        Vector3 relatedPos = effectPos - bombPos;
        return relatedPos;
    }

    Vector3 getEffectPosInBoard(int x, int y)
    {
        TileBase tb = new TileBase(x, y);
        Vector3 bombPos = transform.localPosition;
        Vector3 tilePos = WZLZGameSceneController.GetPosByTile(tb);

        Vector3 relatedPos = tilePos - bombPos;
        return tilePos;
    }

    void createRowEffect()
    {
    }

    public void PlayDebutAnim()
    {
        // Stops running tweens first so a leftover move cannot fight the drop. The bomb then
        // starts 15 units above its slot and bounces down over 1 s.
        iTween.Stop(this.gameObject);
        Vector3 originalPos = transform.localPosition;
        Vector3 startPos = new Vector3(originalPos.x, originalPos.y + 15f, originalPos.z);
        
        transform.localPosition = startPos;
        float time = 1f;

        iTween.MoveTo(this.gameObject, iTween.Hash("position", originalPos, 
                                                    "islocal", true,
                                                    "time", time, 
                                                    "easetype", iTween.EaseType.easeOutBounce));
    }
    
    /// <summary>
    /// Moves the view through the base class and also updates the bomb model, so the two stay on
    /// the same cell.
    /// </summary>
    public override void SetPos(TileBase b)
    {
        base.SetPos(b);
        _bombTile.SetPos(b);
    }

	/// <summary>
	/// Armature for the bomb's idle display; it is created by createBombDragonBone and released by
	/// clearDragonObject.
	/// </summary>
	DragonBones.UnityArmatureComponent _armature;
	void createBombDragonBone()
	{
		string boneName = "bomb";
		_armature = DragonBones.UnityFactory.factory.BuildArmatureComponent(boneName);
		GameObject goBoneObject = _armature.gameObject;
		_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
		_armature.sortingOrder = 0;
		// Parented under anim, so effects applied to anim also affect the armature. The fixed
		// scale of 118 sizes it to the tile.
		goBoneObject.transform.parent = this.anim.transform;
		goBoneObject.transform.localPosition = Vector3.zero;
		int fixSize = 118;
		Vector3 oldLocalScale = goBoneObject.transform.localScale;
		goBoneObject.transform.localScale = new Vector3(fixSize, fixSize, oldLocalScale.z);
	}
	/// <summary>
	/// Does nothing when no armature exists or the named clip is missing, so callers may pass any
	/// name.
	/// </summary>
	public void PlayAnim(string strAnim, int time = -1)
	{
		if(_armature == null)
		{
			return;
		}
		
		if(_armature.animation.HasAnimation(strAnim))
		{
			_armature.animation.Play(strAnim, time);
		}
	}
	/// <summary>
	/// Nulls the field after disposing, so a second call does nothing.
	/// </summary>
	void clearDragonObject()
	{
		if(_armature != null)
		{
			_armature.Dispose();
			_armature = null;
		}
	}
	void OnDestroy()
	{
		clearDragonObject();
	}
}
