/*
 * Displays a box obstacle with a timed health bar and a hit reaction. SetBoxTile binds the
 * SpecialTile, chooses the box art by type and sets the bar width from the tile's blood percent.
 * PlayBeAttacked shakes and tints the box and refreshes the bar. StopBeAttackedState later
 * restores the position and colour saved in _orignalPos. MoveToNewPos ends any shake before
 * tweening to the tile's current board position.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteBox : SpriteTile
{
    SpecialTile _boxTile;

    /// <summary>
    /// Bar width in pixels at full health.
    /// </summary>
    const int BloodBarMaxLength = 40;
    
    public UISprite spriteBox;
    public UISprite spriteBlood;
    public GameObject goBloodBar;

    /// <summary>
    /// Position saved when a shake starts; StopBeAttackedState snaps back to it.
    /// </summary>
    Vector3 _orignalPos;
    /// <summary>
    /// True from PlayBeAttacked until StopBeAttackedState runs.
    /// </summary>
    bool _isInShake;

    public SpriteBox()
        : base()
    {

    }

    public void SetBoxTile(SpecialTile st)
    {
        _boxTile = st;
        _currentTile = st;
        setSprite();
        // UpdateBlood shows the bar, and HideBloodBar hides it straight away. The box therefore
        // starts with the bar hidden, while the 2.5 s hide is still scheduled.
        UpdateBlood();
        HideBloodBar();
    }

    /// <summary>
    /// Silver, golden and diamond boxes get their own sprite. Any other type keeps whatever sprite
    /// name is already set.
    /// </summary>
    void setSprite()
    {
        SpecialTileType type = _boxTile.GetSpecialType();

        if(type == SpecialTileType.SilverBox)
        {
            spriteBox.spriteName = "SilverBox";
        }
        else if(type == SpecialTileType.GoldenBox)
        {
            spriteBox.spriteName = "GoldenBox";
        }
        else if(type == SpecialTileType.DiamondBox)
        {
            spriteBox.spriteName = "DiamondBox";
        }
    }

    public SpecialTile GetBoxTile()
    {
        return _boxTile;
    }

    public void SetBlood(float percent)
    {
        // Scales the fraction to pixels, truncating toward zero. Example: 0.5 gives 20 px, and
        // 0.33 gives 13.2, then 13.
        float width = percent * (float)BloodBarMaxLength;
        spriteBlood.width = (int)width;
    }

    public void UpdateBlood()
    {
        float percent = _boxTile.GetBloodPercent();
        ShowBloodBar();
        SetBlood(percent);
    }

    public void ShowBloodBar()
    {
        goBloodBar.SetActive(true);
        // Each call schedules one more hide, so the bar disappears 2.5 s after it is shown.
        Invoke("HideBloodBar", 2.5f);
    }

    public void HideBloodBar()
    {
        goBloodBar.SetActive(false);
    }

    public override void PlayBeAttacked()
    {
        // A destroyed box ignores hits, so no tween or invoke is started on it.
        if(this.IsDestory())
        {
            return;
        }

        _orignalPos = transform.localPosition;
        _isInShake = true;

        spriteBox.color = Color.red;

        // Ping-pongs 5 units to the right every 0.05 s until StopBeAttackedState runs 0.25 s
        // later.
        Vector3 toPos = new Vector3(_orignalPos.x + 5f, _orignalPos.y, _orignalPos.z);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", toPos,
                                                   "islocal", true,
                                                   "looptype", iTween.LoopType.pingPong,
                                                   "time", 0.05f,
                                                   "easetype", iTween.EaseType.easeInOutBounce));
           
         Invoke("StopBeAttackedState", 0.25f);

        UpdateBlood();
	}

    void StopBeAttackedState()
    {
        // The guard skips the restore when the box was destroyed during the shake.
        if(this.IsDestory())
        {
            return;
        }

        iTween.Stop(this.gameObject);
        _isInShake = false;
        transform.localPosition = _orignalPos;
        spriteBox.color = Color.white;
    }

    public float MoveToNewPos()
    {
        // Ending the shake first restores the resting position and stops the looping tween, so the
        // move does not compete with it.
        if(_isInShake)
        {
            StopBeAttackedState();
        }

        Vector3 newPos = WZLZGameSceneController.GetPosByTile(_boxTile);
        float time = 0.2f;

        iTween.MoveTo(this.gameObject, iTween.Hash("position", newPos,
                                                   "islocal", true,
                                                   "time", time,
                                                   "easetype", iTween.EaseType.linear));

        // Returns the tween time so callers can wait for the move to finish.
        return time;    
    }

    public override void FallTo(Vector3 fromPos, Vector3 toPos, float duration, FlyToCompleteDelegate cb)
    {
        base.FallTo(fromPos, toPos, duration, cb);
    }

    public void PlayDead()
    {
        // Returns the object to the pool instead of destroying it.
        ObjectPoolManager.DestroyPooled(this.gameObject);
    }

    public bool IsDead()
    {
        return _boxTile.IsDead();
    }
    
    public override SpriteTile PlaySpriteAnimation(SpriteAnimationType type, float startDelay = 0.0f)
    {
        SpriteTile anim = base.PlaySpriteAnimation(type, startDelay);

        return anim;
    }
}
