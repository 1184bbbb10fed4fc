/*
 * Shares one screen-blocking object through an instance published in Awake; SetScreenBlock sets
 * that object's active state to the flag passed.
 */
using UnityEngine;

public class WZLZScreenBlock : MonoBehaviour {
	
	public UnityEngine.GameObject goScreenBlock;		//屏幕锁定控件
	
	public static WZLZScreenBlock mInst = null;
	
	public static WZLZScreenBlock sharedBlockManager()
	{
		return mInst;
	}

	void Awake()
	{
		mInst = this;
	}
	
	public void SetScreenBlock(bool isActive)
	{
		if(isActive)
		{
			goScreenBlock.SetActive(true);
		}
		else
		{
			goScreenBlock.SetActive(false);
		}
	}
}
