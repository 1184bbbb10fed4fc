/*
 * Tool button for the hammer. Using it spawns the stick-grenade attack effect at target's local
 * position through the shared effect manager and returns it to the pool after 0.6 s. Choosing
 * Hammer also sets IsFreezeNewBall in the base class's use info, and success refreshes the count
 * view.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteHammer : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.Hammer;
	}
	
	public override void UseSuccess()
	{
		base.UseSuccess();
		Debug.Log("使用成功!!");
	}
	// Use tools use false
	public override void UseFail()
	{
		base.UseFail();
	}

	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject hammerAtkGo = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenadeAtk;
		GameObject effect = WZLZGameEffectMgr.SharedGameEffectMgr().AddEffect(hammerAtkGo,target.transform.localPosition);
		float destroyTime = 0.6f;
		ObjectPoolManager.DestroyPooled(effect,destroyTime);
	}
}
