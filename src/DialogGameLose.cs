/*
 * Shows the stage-failed dialog. Show stores the level and retry callbacks, sets the stage label
 * from the config id, opens the popup, attaches a DragonBones fail animation under nodePrince and
 * plays two sounds. Each button runs its callback when one was given, then closes; OnDestroy
 * disposes the armature if it was built.
 */
using WuZiLianZhu;
using UnityEngine;
using DragonBones;

public class DialogGameLose :TTPDialogBase
{
	public UILabel lblLevel;
	public UISprite spriteRewardIcon;
	public UILabel lblRewardNum;
	public GameObject nodePrince;
	
	StageConfig _config;
	NorvaLin.TTPTools.commonCallback _cbLevel;
	NorvaLin.TTPTools.commonCallback _cbRepeat;

	DragonBones.UnityArmatureComponent _armature;
	
	public void Show(StageConfig stageConfig,
	                 NorvaLin.TTPTools.commonCallback cbLevel,
	                 NorvaLin.TTPTools.commonCallback cbRepeat)
	{
		this._config = stageConfig;
		this._cbLevel = cbLevel;
		this._cbRepeat = cbRepeat;

		this.lblLevel.text = LocalTextManager.SharedTextManager().GetText(eLanguageID.LID_PASS_STAGE_ID, _config.id.ToString());

		doShowDialog();
		createPrince();
		
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("Fail",0.6f,0.1f);
		SoundEffectManager.sharedSoundManager().PlaySoundEffect("VoiceLose",0.88f,0.2f);
	}
	
	/// <summary>
	/// Replaces the base opening: forces full scale, opens UIPopup with 0.8 and true, and calls
	/// showDone by name after 0.35 s.
	/// </summary>
	protected override void doShowDialog()
	{
		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		base.gameObject.GetComponent<UIPopup>().Open(0.8f, true);
		base.Invoke("showDone", 0.35f);
	
	}
	
	void init()
	{
	}
	
	void createPrince()
	{
		
		int size		= 110;
		
		_armature = UnityFactory.factory.BuildArmatureComponent("fail_animation");
		
		// If the armature cannot be built, only a warning is logged and _armature stays null,
		// which OnDestroy checks.
		if (_armature == null){
			Debug.LogWarning("Can NOT Find DragonBone fail_animation ");
			return;
		}
		
		GameObject obj = _armature.gameObject;
		obj.transform.parent = nodePrince.transform;
		
		// set position
		obj.transform.localPosition = new Vector3(15f, 30f, -100);
		
		// set rotation
		// left corner - bottom
		obj.transform.localEulerAngles  = Vector3.zero;
		
		Vector3 tScale = obj.transform.localScale;
		obj.transform.localScale        = new Vector3(size, size, tScale.z);
		
		_armature.sortingLayerName = WZLZDefine.HightLightLayer3;
		_armature.animation.Play("fail4");
	}
	
	void OnDestroy()
	{
		if(_armature != null){
			_armature.Dispose(true);
		}
	}
	
	public void btnLevelClick()
	{
		if(_cbLevel != null)
			_cbLevel();

		close();
	}

	public void btnRepeatClick()
	{
		if(_cbRepeat != null)
			_cbRepeat();
		
		close();

	}
}
