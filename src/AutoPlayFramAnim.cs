/*
 * Plays a sprite frame animation on spStateBg as soon as the object starts, then clears it and
 * destroys its own object after destoryTime seconds. PlayFramAnim reuses the sprite's
 * UISpriteAnimationPlus component or adds one, then sets its loop flag, frame rate, name prefix
 * and loop count. ClearFramAnim calls destory on that component when one exists.
 */
using UnityEngine;

public class AutoPlayFramAnim : MonoBehaviour {
    public UISprite spStateBg;
    public string framAnimName;
	public bool isLoop;
	public float destoryTime = 2;
	public int framPerSecond = 15;
	public int loopTime =1;
	// Use this for initialization
	void Start () {
		if (framAnimName !=string.Empty) {
			PlayFramAnim(framAnimName,false,framPerSecond,loopTime);
			// Close is invoked by its method name, so renaming Close breaks this schedule.
			Invoke("Close", destoryTime);
		}
	}

	void Close()
	{
		ClearFramAnim();
		Destroy(gameObject);
	}

	public virtual void PlayFramAnim(string  AnimName,bool  isLoop = false,int  framesPerSecond = 15,int looptime = 1)
	{
	
		UISpriteAnimationPlus  spriteAnim;
		if( spStateBg.gameObject.GetComponent<UISpriteAnimationPlus>()) 
		{
			spriteAnim = spStateBg.gameObject.GetComponent<UISpriteAnimationPlus>();
		}else
		{
			spriteAnim = spStateBg.gameObject.AddComponent<UISpriteAnimationPlus>();
		}
		spriteAnim.loop = isLoop;
		spriteAnim.framesPerSecond = framesPerSecond;
		spriteAnim.namePrefix = AnimName;
		spriteAnim.loopTime = looptime;
	}
	
	public virtual  void  ClearFramAnim()
	{
		if( spStateBg.gameObject.GetComponent<UISpriteAnimationPlus>()) 
		{
			UISpriteAnimationPlus spriteAnim = spStateBg.gameObject.GetComponent<UISpriteAnimationPlus>();
			spriteAnim.destory();
		}
	}
	
}
