/*
 * Tool button for the BigBang tool. When used, it fires one rocket particle from its own position
 * toward the board sprite of each affected tile, staggered in time. It destroys the rockets' root
 * after two seconds and then lets the base class finish. ClearTitleCount holds a count limited to
 * 1 through 81.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class SpriteBigBang : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.BigBang;
	}

	private int _clearTitleCount = 3;
	public int ClearTitleCount
	{
		get
		{
			return _clearTitleCount;
		}
		set
		{
			// Out-of-range values are logged and ignored, so the previous count is kept. For
			// example, setting 0 or 82 leaves it at 3.
			if (value < 1) 
			{
				Debug.LogError("不可小于1");
				return;
			}
			if (value > 81) 
			{
				Debug.LogError("不可大于81");
				return;
			}
			_clearTitleCount = value;
		}
	}

	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject go = new GameObject();
		// target, newStepResult and gameToolsMgr are all dereferenced, so callers must pass each
		// one despite the null defaults.
		GameObject effectRoot = NGUITools.AddChild(target.transform.parent.gameObject,go);
		effectRoot.name = "EffectRocketNode";

		effectRoot.transform.position = gameObject.transform.position;

		GameObject effectRocket = WZLZSpriteFactory.sharedPrefabManager().prefabRocketEffect;
		ClearResult result = newStepResult.clearResult;

		// rocketIndex counts only tiles whose sprite was found, so the delays stay evenly spaced.
		// The first three found targets start at 0, 0.15 and 0.3 s.
		int rocketIndex = 0;
		foreach (TileBase tile in result.lstEffectTile)
		{
			GameObject childEffectRocket = NGUITools.AddChild(effectRoot,effectRocket);
			childEffectRocket.transform.localPosition = Vector3.zero;
			ParticleFireToPos fireToPos = childEffectRocket.GetComponent<ParticleFireToPos>();
			GameObject targetObj = gameToolsMgr._sceneController.GetBoardTileSpriteByTile(tile);
			if (targetObj != null)
			{
				float delayTime = rocketIndex * 0.15f;
				fireToPos.FireToTarget(targetObj,new Vector3(90,0,0),delayTime);
				rocketIndex ++;
			}
		}
		// The root and all its rockets go after 2 s. With 14 targets, the last rocket starts at
		// 1.95 s.
		float destroyTime = 2.0f;
		StartCoroutine(DestoryEffect(destroyTime,effectRoot));
		base.playItemAnim(target,newStepResult,gameToolsMgr);
	}

	IEnumerator DestoryEffect(float delay,GameObject go)
	{
		yield  return new WaitForSeconds(delay);
		Destroy(go);
	}
}
