/*
 * Animates an enemy sprite that jumps when hit. PlayBeAttackedAnim bobs the sprite up 60 units
 * with the jump art and resets after 0.7 s. PlayContinueToJump runs a delayed bobbing loop, and
 * twiceSetIdle restores the idle art after its second call. originalPos is recaptured at each
 * animation start, so a stop returns to the latest pose.
 */
using UnityEngine;

public class SpriteEnemy : MonoBehaviour
{
    public UISprite spEnemy;

    Vector3 originalPos;
    /// <summary>
    /// Counts iTween completion callbacks from PlayContinueToJump; it returns to 0 after reaching
    /// 2.
    /// </summary>
    int twiceCount; //计算跳跃了两次

    void Start()
    {
        Init();
    }

    void Init()
    {
        originalPos = this.transform.localPosition;
        twiceCount = 0;
    }

    public void PlayBeAttackedAnim()
	{
        originalPos = this.transform.localPosition; //记录当前位置坐标
        Vector3 newPos = new Vector3(originalPos.x, originalPos.y+60, originalPos.z);
        // Moves up 60 units over 0.3 s and back, looping. Only the Invoke below ends it.
        iTween.MoveTo (gameObject, iTween.Hash ("position", newPos,
                                                "islocal",true,
                                                "looptype",iTween.LoopType.pingPong,                                                           
                                                "time",0.3f,
                                                "easetype", iTween.EaseType.easeInOutQuad));
        SetJump();
        // After 0.7 s the tween is stopped, the sprite is put back at originalPos, and the idle
        // art returns.
        Invoke("StopShakeAndRotate", 0.7f);
	}

    public void PlayContinueToJump()
    {
        originalPos = this.transform.localPosition;
        Vector3 newPos = new Vector3(originalPos.x, originalPos.y + 60, originalPos.z);
        // Same bob as the hit animation but starting 0.2 s later. onstart switches to the jump art
        // and oncomplete counts toward the return to idle.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", newPos,
                                                "islocal", true,
                                                "looptype", iTween.LoopType.pingPong,
                                                "delay", 0.2f,
                                                "time", 0.3f,
                                                "easetype", iTween.EaseType.easeInOutQuad,
                                                "onstart", "SetJump",
                                                "oncomplete","twiceSetIdle")); //已经弹跳了两次，调换sprite
                                                
    }

    void twiceSetIdle()
    {
        twiceCount++;
        // Example: the first callback leaves the count at 1 with the jump art, and the second sets
        // idle and resets to 0.
        if (twiceCount == 2)
        {
            SetIdle();
            twiceCount = 0; //重新计数
        }
    }

    public void SetJump()
    {
        spEnemy.spriteName = "Mr_Mindless_Jump";
        // The two frames differ in width, so both name and width change together: 120 for jump and
        // 90 for idle.
        spEnemy.width = 120;
    }

    public void SetIdle()
    {
        spEnemy.spriteName = "Mr_Mindless";
        spEnemy.width = 90;
    }

    /// <summary>
    /// Stops all tweens, restores originalPos and clears any rotation, without touching the sprite.
    /// </summary>
    public void StopShake()
    {
        iTween.Stop(this.gameObject);
        transform.localPosition = originalPos;
   
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void StopShakeAndRotate()
    {
        iTween.Stop(this.gameObject);
        transform.localPosition = originalPos;
        SetIdle();
    }
}
