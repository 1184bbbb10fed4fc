/*
 * Tool button for the stopper. It sets its type to Stopper and uses the base animation unchanged.
 * DestoryEffect waits the given delay, then destroys the given object.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class SpriteStopper : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.Stopper;
	}

	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		base.playItemAnim(target,newStepResult,gameToolsMgr);
	}

	IEnumerator DestoryEffect(float delay,GameObject go)
	{
		yield  return new WaitForSeconds(delay);
		Destroy(go);
	}
}
