/*
 * Fills an achievement notice dialog from one config entry and then closes it on a timer. The
 * title is localized text followed by the Roman form of the condition level. The icon comes from
 * one of two atlases. Four badge sprites light up according to that level. Show stores the config,
 * disables the ok and close buttons and calls doShowDialog. doShowDialog schedules delayClose,
 * which runs the ok-click path itself after _openDuration seconds.
 */
using UnityEngine;
using NorvaLin;

public class DialogAchievemenInform : TTPDialogBase{

	public UISprite spIcon;
	public UISprite spBadge1;
	public UISprite spBadge2;
	public UISprite spBadge3;
	public UISprite spBadge4;
	public UISprite spBadge5;
	
	
	private AchievementItemConfig _config;
	/// <summary>
	/// Seconds between doShowDialog and the automatic btnOkClick call.
	/// </summary>
	private float _openDuration = 2.2f;

	/// <summary>
	/// Show the specified config, if need anmation and callbackOk function.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="callbackOk">Callback ok.</param>
	/// <param name="isAnmation">If set to <c>true</c> is anmation.</param>
	public void Show(AchievementItemConfig config, TTPTools.commonCallback callbackOk, TTPTools.commonCallback callbackClose, bool isAnmation = false)
	{
		this._config = config;
		lblTitle.text = LocalTextManager.SharedTextManager().GetText(_config.titleID) + " " 
						+ UILogicTools.GetRomeNum(_config.conditionLevel);

		// Only a value equal to WZLZDefine.AtlasElement picks the element atlas; any other value
		// falls back to the common atlas.
		if(WZLZDefine.AtlasElement == config.atlasName)
		{
			spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasElement;
		}
		else
		{
			spIcon.atlas = WZLZSpriteFactory.mInst.UIAtlasCommon;
		}
		spIcon.spriteName = _config.conditionIcon;
		// MakePixelPerfect sizes the sprite to its native pixels first, so iconScale then scales
		// from that size; z scale is set to 0.
		spIcon.MakePixelPerfect();
		spIcon.transform.localScale = new Vector3(_config.iconScale,_config.iconScale,0f);

		showLevel(this._config.conditionLevel);
		hs = callbackOk;
		_isAnimShow = isAnmation;

		// Both buttons are disabled while the notice shows, which leaves the timed delayClose call
		// to end it.
		if(btnOk != null) 
		{
			btnOk.isEnabled = false;
		}
		if(btnClose != null) 
		{
			btnClose.isEnabled = false;
		}
		doShowDialog();
	}

	/// <summary>
	/// Levels 1 to 3 light that many of the first four badges, any level of 4 or more lights all
	/// four, and 0 or a negative level leaves all four gray; spBadge5 is not touched here.
	/// </summary>
	private void showLevel(int level)
	{
		if(level == 1)
		{
			spBadge1.spriteName = "Medal";
			spBadge2.spriteName = "MedalGray";
			spBadge3.spriteName = "MedalGray";
			spBadge4.spriteName = "MedalGray";
		}
		else if(level == 2)
		{
			spBadge1.spriteName = "Medal";
			spBadge2.spriteName = "Medal";
			spBadge3.spriteName = "MedalGray";
			spBadge4.spriteName = "MedalGray";
		}
		else if(level == 3)
		{
			spBadge1.spriteName = "Medal";
			spBadge2.spriteName = "Medal";
			spBadge3.spriteName = "Medal";
			spBadge4.spriteName = "MedalGray";
		}
		else if(level >= 4)
		{
			spBadge1.spriteName = "Medal";
			spBadge2.spriteName = "Medal";
			spBadge3.spriteName = "Medal";
			spBadge4.spriteName = "Medal";
		}
		else 
		{
			spBadge1.spriteName = "MedalGray";
			spBadge2.spriteName = "MedalGray";
			spBadge3.spriteName = "MedalGray";
			spBadge4.spriteName = "MedalGray";
		}
	}

	/// <summary>
	/// Doe the show dialog.
	/// </summary>
	protected override void doShowDialog()
	{
		base.doShowDialog();
		// Invoke resolves the method by its name string, so renaming delayClose stops the dialog
		// from closing itself.
		this.Invoke("delayClose",_openDuration);
	}

	private void delayClose()
	{
		// Passes the dialog's own GameObject as the clicked object.
		this.btnOkClick(this.gameObject);
	}
}
