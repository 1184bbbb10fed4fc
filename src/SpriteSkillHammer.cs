/*
 * Skill version of the big hammer. It plays the AnimBigHammer effect on target, and after the base
 * success handling it runs an optional callback. It overrides the view update and click wiring, so
 * it shows no count and hooks no add-tools button. SkillReadyAnim grows goScale to 1.2 over 0.3 s,
 * and ReSetSkillAnim snaps it back to 1.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteSkillHammer : GameToolBase {

	public delegate void SucessCallback();

	protected SucessCallback _useSucessCallBack;

	public override void InitItem(){
		base.InitItem ();
		itemtype = ToolType.Skill_BigHammer;
	}

	public void SetSucessCallBack(SucessCallback cb){
		_useSucessCallBack = cb;
	}

	public override void UseSuccess(){
		base.UseSuccess ();
		// Only the latest callback set through SetSucessCallBack is kept; with none set, success
		// only does the base work, which here updates nothing.
		if (_useSucessCallBack != null) {
			_useSucessCallBack ();
		}
	}
	
	//播放道具动画
	public override void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null)
	{
		GameObject hammerAtkGo = WZLZSpriteFactory.sharedPrefabManager().prefabBigHammer;
		GameObject effect = WZLZGameEffectMgr.SharedGameEffectMgr().AddEffect(hammerAtkGo,target.transform.localPosition);
		// The spawned effect must carry AnimBigHammer and is shown at unit scale.
		effect.transform.localScale = Vector3.one;
		effect.GetComponent<AnimBigHammer>().PlayAnim();
	}

	public override void UpdateItemView ()
	{

	}
	public override void AddEventListener ()
	{
		if (gameObject != null) {
			UIEventListener.Get (gameObject).onClick = onItemClick;
		}
	}
	public void SkillReadyAnim(){
		iTween.ScaleTo (goScale, new Vector3 (1.2f, 1.2f, 1.2f), 0.3f);
	}
	public void ReSetSkillAnim(){
		goScale.transform.localScale = Vector3.one;
	}
}
