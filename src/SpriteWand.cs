/*
 * Tool button for the wand. It creates a root at target's world position under target's parent
 * and, all at once, fires one flash rocket from it toward the board sprite of each ball being
 * cleared. It destroys the root after 2 s and then runs the base animation.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class SpriteWand : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.Wand;
	}
	
	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject go = new GameObject();
		GameObject effectRoot = NGUITools.AddChild(target.transform.parent.gameObject,go);
		effectRoot.name = "EffectRocketNode";

		// Rockets start from the target, whereas SpriteBigBang starts them from the button's own
		// position.
		effectRoot.transform.position = target.transform.position;

		GameObject effectRocket = WZLZSpriteFactory.sharedPrefabManager().prefabFlashRocketEffect;
		ClearResult result = newStepResult.clearResult;

		foreach (BallTile tile in result.lstBall)
		{
			GameObject childEffectRocket = NGUITools.AddChild(effectRoot,effectRocket);
			childEffectRocket.transform.localPosition = Vector3.zero;
			ParticleFireToPos fireToPos = childEffectRocket.GetComponent<ParticleFireToPos>();
			GameObject targetObj = gameToolsMgr._sceneController.GetBoardTileSpriteByTile(tile);
			// A ball with no board sprite still gets a rocket child, which is never fired and
			// stays at the root until the root is destroyed.
			if (targetObj != null)
			{
				fireToPos.FireToTarget(targetObj,new Vector3(90,0,0));
			}
		}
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
