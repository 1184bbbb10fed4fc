/*
 * Tool button for the cross bomb. When used, it places a bomb effect at each tile in the clear
 * result's effect list under a new root beside target. It schedules removal of that root after 0.6
 * s, then runs the base animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using WuZiLianZhu;

public class SpriteCrossBomb : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.CrossBomb;
	}


	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject go = new GameObject();
		// target must be non-null and carry a SpriteTile. The root sits at its parent's origin, so
		// the tile positions share that parent's space.
		GameObject effectRoot = NGUITools.AddChild(target.transform.parent.gameObject,go);
		effectRoot.name = "effectRoot";

		//1.取出被消除的方块 生成爆炸特效
		GameObject effectBomb = WZLZSpriteFactory.sharedPrefabManager().prefabBombEffect;
		TileBase crossCenterTile = target.GetComponent<SpriteTile>().GetTile();
		ClearResult result = newStepResult.clearResult;
		
		foreach (TileBase tile in result.lstEffectTile)
		{
			GameObject childEffectBomb = NGUITools.AddChild(effectRoot,effectBomb);
			childEffectBomb.transform.localPosition = WZLZGameSceneController.GetPosByTile(tile);		
		}

		// The removal runs as a coroutine on this component, so deactivating or destroying this
		// button before 0.6 s leaves the effects in place.
		float destroyTime = 0.6f;
		StartCoroutine(DestoryEffect(destroyTime,effectRoot));

		base.playItemAnim(target,newStepResult,gameToolsMgr);
	}

	IEnumerator DestoryEffect(float delay,GameObject go)
	{
		yield  return new WaitForSeconds(delay);
		Destroy(go);
	}
}
