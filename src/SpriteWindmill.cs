/*
 * Displays a windmill special tile on the board. Its parts are a single direction arrow, a looping
 * spin, a wind-effect object turned toward the wind, a one-turn blow spin that hands back to the
 * idle loop, and a short-lived blow effect spawned under a caller-supplied parent. SetWindmill
 * stores the same tile in the base _currentTile and in _windmillTile. PlayBlowEffect reads the
 * direction from _windmillTile, so SetWindmill has to run before it. Under a parent named
 * "NodeBoard" only the arrow is set, with no spin and no wind effect.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteWindmill : SpriteMovableTile
{
    /// <summary>
    /// Same object as the base _currentTile, kept with its SpecialTile type so GetWindDirection can
    /// be called on it.
    /// </summary>
    private WuZiLianZhu.SpecialTile _windmillTile;
    
    public GameObject goArrowUp;

    public GameObject goArrowDown;

    public GameObject goArrowLeft;

    public GameObject goArrowRight;

    public GameObject goWindEffect;


    /// <summary>
    /// Sets the windmill.
    /// 设置风车
    /// </summary>
    /// <param name="windmill">Windmill.</param>
    public void SetWindmill(WuZiLianZhu.SpecialTile windmill)
    {
        _currentTile = windmill;
        _windmillTile = windmill;

        WuZiLianZhu.DirectionType direction = windmill.GetWindDirection();
        setArrow(direction);

        // Needs a parent transform; a windmill placed directly under "NodeBoard" stops here, so it
        // neither spins nor shows wind.
        if (this.transform.parent.name == "NodeBoard") { return; }

        PlayIdleAnim();

        SetWindEffect(direction);
    }

    /// <summary>
    /// Gets the windmill.
    /// </summary>
    /// <returns>The windmill.</returns>
    public WuZiLianZhu.SpecialTile GetWindmill()
    {
        return _windmillTile;
    }

    /// <summary>
    /// Sets the arrow.
    /// </summary>
    /// <param name="direction">Direction.</param>
    private void setArrow(WuZiLianZhu.DirectionType direction)
    {
        // All four arrows are hidden first so at most one shows; a direction outside the four
        // cases leaves every arrow hidden.
        goArrowUp.SetActive(false);

        goArrowDown.SetActive(false);

        goArrowLeft.SetActive(false);

        goArrowRight.SetActive(false);

        if (direction == WuZiLianZhu.DirectionType.Up)
        {
            goArrowUp.SetActive(true);            
        }
        else if (direction == WuZiLianZhu.DirectionType.Down)
        {
            goArrowDown.SetActive(true);
        }
        else if (direction == WuZiLianZhu.DirectionType.Left)
        {
            goArrowLeft.SetActive(true);
        }
        else if (direction == WuZiLianZhu.DirectionType.Right)
        {
            goArrowRight.SetActive(true);
        }
    }

    /// <summary>
    /// Plaies the idle animation.
    /// 播放风车一直转的动画
    /// </summary>
    public void PlayIdleAnim()
    {
        float time = 2.0f;

        // Adds -360 degrees on local z every 2 seconds at linear speed and loops, so the sprite
        // turns steadily with no easing at the seam.
        iTween.RotateAdd(this.goSprite, iTween.Hash("amount", new Vector3(0,0,-360), "time", time, "islocal", true, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// Sets the wind effect.
    /// 设置风的朝向
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetWindEffect(WuZiLianZhu.DirectionType type)
    {
        // The effect is activated before the switch, so an unmatched direction leaves it visible
        // with whatever rotation it last had.
        goWindEffect.SetActive(true);

        if (type == WuZiLianZhu.DirectionType.Down)
        {
            // Down is the unrotated pose; Left is -90, Up is 180 and Right is 90 degrees about z,
            // the same mapping PlayBlowEffect uses.
            goWindEffect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
        }
        else if (type == WuZiLianZhu.DirectionType.Left)
        {
            goWindEffect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90));
        }
        else if (type == WuZiLianZhu.DirectionType.Up)
        {
            goWindEffect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,180));
        }
        else if (type == WuZiLianZhu.DirectionType.Right)
        {
            goWindEffect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90));
        }
    }

    /// <summary>
    /// Plaies the blow animation.
    /// 播放旋转的动画
    /// </summary>
    public void PlayBlowAnim()
    {        
        float time = 1.0f;

        // Stops the looping idle tween so the blow turn does not stack with it; after 1 second,
        // oncomplete calls PlayIdleAnim on this GameObject to restart the loop.
        iTween.Stop(goSprite);
        
        iTween.RotateAdd(this.goSprite, iTween.Hash("amount", new Vector3(0,0,-360), "time", time, "islocal", true, "oncomplete", "PlayIdleAnim", "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeOutSine));
    }

    /// <summary>
    /// Plaies the blow effect.
    /// 播放风车主动风速水平移动的效果
    /// </summary>
    public GameObject PlayBlowEffect(GameObject parent)
    {
        float lifetime = 2.0f;

        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBlowEffect;

        // The effect is a child of the given parent but is placed at the windmill's world
        // position, so it starts on the windmill whatever the parent's position.
        GameObject effect = NGUITools.AddChild(parent,prefab);

        effect.transform.position = this.gameObject.transform.position;

        WuZiLianZhu.DirectionType direction = this._windmillTile.GetWindDirection();
        if (direction == WuZiLianZhu.DirectionType.Up)
        {
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180.0f));
        }
        else if (direction == WuZiLianZhu.DirectionType.Down)
        {
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        else if (direction == WuZiLianZhu.DirectionType.Left)
        {
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90.0f));
        }
        else if (direction == WuZiLianZhu.DirectionType.Right)
        {
            effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90.0f));
        }


		// The effect is destroyed 2 seconds after creation, so the returned reference is only
		// usable until then.
		UnityEngine.Object.Destroy(effect, lifetime);

        return effect;
    }
}
