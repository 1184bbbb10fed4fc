/*
 * Tool button for the chain bomb. When used, it places one bomb effect at the board position of
 * each ball in the clear result, under a new root beside target, and destroys that root 0.6 s
 * later.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class SpriteChainBomb : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.ChainBomb;
	}

	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject go = new GameObject();
		// NGUITools.AddChild places the root at the parent's origin, so positions from
		// GetPosByTile land in target's parent space. target and newStepResult must be non-null.
		GameObject effectRoot = NGUITools.AddChild(target.transform.parent.gameObject,go);
		effectRoot.name = "effectRoot";

		//1.取出被消除的方块 生成爆炸特效
		GameObject effectBomb = WZLZSpriteFactory.sharedPrefabManager().prefabBombEffect;
		ClearResult result = newStepResult.clearResult;
		
		foreach (BallTile ballTile in result.lstBall)
		{
			GameObject childEffectBomb = NGUITools.AddChild(effectRoot,effectBomb);
			childEffectBomb.transform.localPosition = WZLZGameSceneController.GetPosByTile(ballTile);		
		}
		float destroyTime = 0.6f;
		StartCoroutine(DestoryEffect(destroyTime,effectRoot));
	}

	IEnumerator DestoryEffect(float delay,GameObject go)
	{
		yield  return new WaitForSeconds(delay);
		Destroy(go);
	}
}
