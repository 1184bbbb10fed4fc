/*
 * Runs an in-game guide as an ordered list of step ids, showing each step in a DialogGameGuide
 * under the game scene and moving on when the dialog reports the step done. BeginNewGuide reads
 * the guide config, turns its ';'-separated step list into ids and shows the first step, either at
 * once or after that step's configured delay. Each CompleteStep call moves to the next id the same
 * way. After the last id it closes the dialog, clears the reference and runs the finish callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class GameGuideManager {

	public static GameGuideManager mInst = null;
	
	public static List<int> _lstDoneGuide;

	private WZLZGameGuideConfig _currentGuideConfig;
	private int _currentStepIndex;
	private List<int> _lstStep = new List<int>();
	
	private System.Action _guideOverCallBack;
	
	private WZLZDataManager _gdMng;
	private WZLZConfigManager _cMng;

	//for 3dscene
	public WZLZGameSceneController _gameSceneController;
	
	private DialogGameGuide _dialogGuideCom;
	
	private GameObject _goBlock;
	
	public static GameGuideManager SharedGameGuideManagerManager() {
		if(mInst == null) {
			mInst = new GameGuideManager();
			mInst.Init();
		}
		
		return mInst;
	}	
	
	public void Init() {
		_gdMng = WZLZDataManager.Instance();
		_cMng = WZLZConfigManager.sharedConfigManager();

		// Hard-coded scene path; if the object is missing, Find returns null and GetComponent
		// throws here.
		_gameSceneController = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/GameScene").GetComponent<WZLZGameSceneController>();
	}
	
	public void BeginNewGuide(int guideID, System.Action cb = null) {
		_guideOverCallBack = cb;
		
		_currentStepIndex = 0;
		
		_dialogGuideCom = null;
		
		_currentGuideConfig = _cMng.GetGameGuideConfig(guideID);

		// "3;4;5" gives steps 3, 4 and 5. An empty or non-numeric entry, such as the one after a
		// trailing ';', makes int.Parse throw.
		string[] strs = _currentGuideConfig.guideStepGroup.Split(new char[]{';'});
		_lstStep.Clear();
		for(int i=0; i<strs.Length; i++) {
			if(strs.Length < i) {
				break;
			}else {
				
				int step = int.Parse(strs[i]);
				_lstStep.Add(step);
			}
		}

		WZLZGameGuideStepConfig guideStepConfig = WZLZConfigManager.sharedConfigManager().GetGameGuideStepConfig(_lstStep[_currentStepIndex]);
		if(guideStepConfig.delay == 0){
			showGuideStep(_lstStep[_currentStepIndex]);
		}else {
			// Only the first step of a delayed guide gets a block object, placed at z -100 under
			// the scene; showGuideStep destroys it.
			if(_currentStepIndex == 0 && _goBlock == null) {
				_goBlock = WZLZSpriteFactory.sharedPrefabManager().CreateClickBlock(_gameSceneController.gameObject);
				_goBlock.transform.localPosition = new Vector3(0f, 0f, -100f);
			}
			
			GameLogicTimer.sharedGameLogicTimer().StartCountDown(guideStepConfig.delay,null,delayShowStep);
		}
	}
	
	private void delayShowStep() {
		// Reads the index when the timer fires, so it shows whichever step was last selected.
		showGuideStep(_lstStep[_currentStepIndex]);
	}
	
	public void showGuideStep(int step) {
		
		if(_goBlock != null) {
			UnityEngine.Object.Destroy(_goBlock);
		}
		
		// One dialog is reused for every step of a guide; BeginNewGuide and the final CompleteStep
		// reset the reference so the next guide creates a fresh one.
		if(_dialogGuideCom == null) {
			GameObject temp = WZLZSpriteFactory.sharedPrefabManager().CreateGameGuide(_gameSceneController.gameObject);
			_dialogGuideCom = temp.GetComponent<DialogGameGuide>();
		}
		
		_dialogGuideCom.Show(step, CompleteStep);		
	}
	
	public void CompleteStep() {
		_currentStepIndex++;
			
		// With three steps, the third completion makes the index 3, which equals Count and ends
		// the guide.
		if(_currentStepIndex >= _lstStep.Count) {
			_currentStepIndex = 0;
			// The reference is cleared before the callback runs, so IsRunning already reports
			// false inside it.
			_dialogGuideCom.btnCloseClick(null);
			_dialogGuideCom = null;

			if(_guideOverCallBack != null) {
				_guideOverCallBack();
			}
		}else {
			
			WZLZGameGuideStepConfig guideStepConfig = WZLZConfigManager.sharedConfigManager().GetGameGuideStepConfig(_lstStep[_currentStepIndex]);
			if(guideStepConfig.delay == 0){
				showGuideStep(_lstStep[_currentStepIndex]);
			}else {
				GameLogicTimer.sharedGameLogicTimer().StartCountDown(guideStepConfig.delay,null,delayShowStep);
			}
		}
	}
	
	public int GetGameGuideID(int stageID) {
		
		int gaseGuideID = 0;
		
		List<WZLZGameGuideConfig> lstGameGuide =_cMng.GetListGameGuideConfig() ;
		foreach(WZLZGameGuideConfig item in lstGameGuide) {
			if(item.stageID == stageID) {
				// The first config with a matching stageID wins; 0 means no guide exists for that
				// stage.
				gaseGuideID = item.id;
				break;
			}
		} 
		
		return gaseGuideID;
	}

	public bool IsRunning() {
		return _dialogGuideCom != null;
	}
	
	public void ResetHightLight(List<GameObject> lstHightLight) {
		if(_dialogGuideCom != null) {
			_dialogGuideCom.ResetHightLight(lstHightLight);
		}
	}
	

	
}
