/*
 * Drives tutorial guides on the player map. BeginNewGuide loads a guide's ';'-separated step ids,
 * and InitGuideStep shows the current step through a DialogGuide, either at once or after its
 * configured delay. The dialog then calls CompleteStep to advance. Progress is kept both in static
 * fields here and in the game data, which stores the current guide id and the completed guides.
 * SetClickMode resolves the 3D stage or building a step points at and records it for GetClickStage
 * and GetClickBuilding until the next step completes.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;
using System.Text.RegularExpressions;

public class TemporaryPlayerData {
	public int level;
	public int exp;
	public int stamina;
	public int gold;
	public int gem;
}

public class GuideManager {

	public static GuideManager mInst = null;
	
	public static int _lastGuideStage;
	public static List<int> _lstDoneGuide;
	public TemporaryPlayerData _temporaryrData;

	private WZLZGuideConfig _currentGuideConfig;
	private int _currentStepIndex = 0;
	private List<int> _lstStep = new List<int>();
	
	private System.Action _guideOverCallBack;
	
	private WZLZDataManager _gdMng;
	private WZLZConfigManager _cMng;

	//for 2dscene
	public PlayerMapSceneControllerNew _playMapController;
	
	private DialogGuide _dialogGuideCom;
	
	//点击的时候的关卡ID和建筑
	public static int _guideClickStage;
	/// <summary>
	/// Set by SetClickMode and cleared by every CompleteStep.
	/// </summary>
	public static string _guideClickBuilding;
	
	public static GuideManager SharedGuideManager() {
		if(mInst == null)
		{
			mInst = new GuideManager();
			
			mInst.Init();
		}
		
		return mInst;
	}
	
	public void Init() {
		_gdMng = WZLZDataManager.Instance();
		_cMng = WZLZConfigManager.sharedConfigManager();

		_playMapController = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/PlayerMapSceneNew").GetComponent<PlayerMapSceneControllerNew>();
	}
	
	//for checkpoints and heroes
	public void BeginNewGuide(int stageID, System.Action cb = null, bool isSetGuide=false) {
		_guideOverCallBack = cb;
		
		_lastGuideStage = stageID;
		
		// The guide id is saved only when asked; otherwise the stored current id, which
		// HasGuideRunning reads, is left as it was.
		if(isSetGuide){
			_gdMng.SetCurrentGuideId(_lastGuideStage);
		}
		
		// CompleteStep appends finished guides to the list fetched here.
		_lstDoneGuide = _gdMng.GetCompleteGuideList();
		_currentStepIndex = 0;
		
		_dialogGuideCom = null;
		_currentGuideConfig = _cMng.GetGuideConfig(_lastGuideStage);
		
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
		
		InitGuideStep();
	}
	
	//初始化该步骤，并产生延时
	private void InitGuideStep()
	{
		WZLZGuideStepConfig guideStepConfig = WZLZConfigManager.sharedConfigManager().GetGuideStepConfig(_lstStep[_currentStepIndex]);
		if(guideStepConfig.delay != 0){
			GameLogicTimer.sharedGameLogicTimer().StartCountDown(guideStepConfig.delay,null,ShowGuideStep);
		}else{
			ShowGuideStep();
		}
	}
	
	//显示当前步骤
	public void ShowGuideStep(){
		showGuideStep(_lstStep[_currentStepIndex]);
	}
	
	public int GetGuideStage() {
		// As a side effect this refreshes _lastGuideStage from saved data, overwriting the stage
		// set by BeginNewGuide.
		_lastGuideStage = _gdMng.GameData.GetCurrentGuideID();
		return _lastGuideStage;
	}
	
	public bool HasGuideRunning() {
		return GetGuideStage() != 0;
	}
	
	public List<int> GetCompleteGuideList() {
		return _gdMng.GetCompleteGuideList();
	}
	
	public List<int> GetAllGuideID() {
		List<int> lstTemp = new List<int>();
		
		// Probes ids 1 to 99 and stops at the first missing one; configs 1, 2 and 4 return only 1
		// and 2.
		for(int i=1; i < 100; i++) {
			WZLZGuideConfig item = _cMng.GetGuideConfig(i);
			
			if(item == null) {
				break;
			}else {
				lstTemp.Add(item.id);
			}
		}
		
		return lstTemp;
	}
	
	public bool CheckGuideIsComplete(int guideID) {
		List<int> lstComplete = GetCompleteGuideList();
		
		foreach(int id in lstComplete) {
			if(id == guideID) {
				return true;
			}
		}
		
		return false;
	}
	
	public void CompleteStep() {
		
		_currentStepIndex++;
		
		// Click targets belong to one step, so they are cleared before the next step can set them
		// again.
		_guideClickStage = 0;
		_guideClickBuilding = string.Empty;
			
		//stageIndex3引导的特殊性
		int stageIndex3 = 3;
		// For guide 3 the save block below runs after every step, not only the last. Whenever a
		// current guide id is still stored, it passes _lastGuideStage to CompleteGuide and clears
		// that id. If this happens on the final step, _lastGuideStage has already been reset to 0.
		if(_lastGuideStage == stageIndex3){
			if(_currentStepIndex >= _lstStep.Count) {
				// The callback runs before the bookkeeping below, which then reads _lastGuideStage
				// and _dialogGuideCom as the callback left them.
				if(_guideOverCallBack != null) {
					_guideOverCallBack();
				}					
				
				_lstDoneGuide.Add(_lastGuideStage);
				
				_lastGuideStage = 0;
				_currentStepIndex = 0;
				_dialogGuideCom.btnCloseClick(null);
			}else {
				InitGuideStep();
			}
			
			//存盘引导步骤
			if(_gdMng.GameData.GetCurrentGuideID() != 0){
				_gdMng.GameData.CompleteGuide(_lastGuideStage);
				_gdMng.SetCurrentGuideId(0);
			}
			
		}else{
			if(_currentStepIndex >= _lstStep.Count) {
				if(_guideOverCallBack != null) {
					_guideOverCallBack();
				}					
				
				_lstDoneGuide.Add(_lastGuideStage);
				
				// Unlike guide 3, other guides are recorded as complete, and the saved current id
				// cleared, only once the last step is done.
				_gdMng.GameData.CompleteGuide(_lastGuideStage);
				
				_lastGuideStage = 0;
				_gdMng.SetCurrentGuideId(0);
				_currentStepIndex = 0;
				_dialogGuideCom.btnCloseClick(null);
			}else {
				InitGuideStep();
			}
		}
	}
	
	public void showGuideStep(int step) {
		if(_dialogGuideCom == null) {
			GameObject temp = WZLZSpriteFactory.sharedPrefabManager().CreateGuide(_playMapController.gameObject);
			_dialogGuideCom = temp.GetComponent<DialogGuide>();
		}
		
		_dialogGuideCom.Show(step, CompleteStep);		
	}
	
	public GameObject SetClickMode(string str){
		
		GameObject go = null;
		// For a name like "Stage (12)", the first run of digits, 12, becomes the click stage, and
		// the object is looked up at 3DScene(Clone)/Stage/Stage (12)/Stage(Clone).
		if(str.Contains("Stage (")){
			foreach (Match match in Regex.Matches(str, @"\d+"))
	        {
	  			_guideClickStage = int.Parse(match.Value);
				Debug.Log("Guide Click Level" + _guideClickStage);
	            break;
	        }
			
			string stageStr = "3DScene(Clone)/Stage/" + str + "/Stage(Clone)";
			if(GameObject.Find(stageStr)){
				go = GameObject.Find(stageStr);
			}else{
				Debug.LogError("Not Find GuideBuilding:" + stageStr);
			}
		}else{	
			// Any other name is treated as a building and looked up with a "(Clone)" suffix.
			// Either lookup that fails logs a message and returns null.
			_guideClickBuilding = str;
			
			string buildingStr = "3DScene(Clone)/Building/" + str + "(Clone)";
			if(GameObject.Find(buildingStr)){
				go = GameObject.Find(buildingStr);
			}else{
				Debug.LogWarning("Not Find GuideBuilding:" + buildingStr);
			}
		}		
		
		return go;
	}
	
	public int GetClickStage(){
		return _guideClickStage;
	}
	
	public string GetClickBuilding(){
		return _guideClickBuilding;
	}
	
	private GameObject get3dStageByName(int id) {
		
		return null;
	}
	
	
	
}
