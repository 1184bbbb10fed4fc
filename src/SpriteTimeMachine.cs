/*
 * Tool button for the time machine. After the base animation, it adds the hourglass screen effect
 * as a child of target itself, not of target's parent. A coroutine on this component destroys the
 * effect 1.2 s later.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class SpriteTimeMachine : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.TimeMachine;
	}

	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		base.playItemAnim(target,newStepResult,gameToolsMgr);

		GameObject effectPathRoot = WZLZSpriteFactory.sharedPrefabManager().prefabHourglassScreenEffect;
		GameObject effectPath = NGUITools.AddChild(target,effectPathRoot);
		float destroyTime = 1.2f;
		StartCoroutine(DestoryEffect(destroyTime,effectPath));
	}

	IEnumerator DestoryEffect(float delay,GameObject go)
	{
		yield  return new WaitForSeconds(delay);
		Destroy(go);
	}
}
