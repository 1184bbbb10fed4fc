/*
 * Pages through a help sequence. BeginNewHelp splits the help config's ';'-separated page list
 * into ids, then the first ShowPage creates a DialogGameHelp under the player map node, and later
 * pages reuse it. LastPage and NextPage move the page index; stepping past the last page closes
 * the dialog and resets the index.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;


public class GameHelpManager
{

	public static GameHelpManager mInst = null;
	
	public static int _lastHelpID;

	private WZLZGameHelpConfig _currentHelpConfig;
	private int _currentPageIndex;
	private List<int> _lstPageID = new List<int>();
	
	private WZLZDataManager _gdMng;
	private WZLZConfigManager _cMng;
	
	private GameObject _playerMapNode;
	
	private DialogGameHelp _dialogGameHelpCom;
	
	private NORDETIATools.commonCallback _cbClose;
	
	public static GameHelpManager SharedGameHelpManager() {
		if(mInst == null) {
			mInst = new GameHelpManager();
			mInst.Init();
		}
		
		return mInst;
	}	
	
	
	/// <summary>
	/// Gets the help ID.
	/// </summary>
	/// <returns>
	/// The help I.
	/// </returns>
	/// <param name='triggersType'>
	/// 0：首次进入游戏；1：摇塞子获得指定的数字；2：点击建筑图标；3：通过指定的关卡；4：升级；
	/// </param>
	/// <param name='parameter'>
	/// 以上条件必须达成的条件参数
	/// </param>
	public int GetHelpID(int triggersType, int parameter) {
		// Returns the id of the first config matching both values, or 0 when none does.
		int helpId = 0;
		List<WZLZGameHelpConfig> lstGameHelp =_cMng.GetListGameHelpConfig() ;
		
		foreach(WZLZGameHelpConfig item in lstGameHelp) {
			if(item.triggersType == triggersType && item.triggersTypeParameter == parameter) {
				return item.id;				
			}
		}

		return helpId;
	}
	
	public void Init() {
		_gdMng = WZLZDataManager.Instance();
		_cMng = WZLZConfigManager.sharedConfigManager();
		
		_playerMapNode = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/PlayerMapSceneNew");
	}
	
	//for checkpoints and heroes
	public void BeginNewHelp(int helpID, NORDETIATools.commonCallback cbClose = null) {
		_cbClose = cbClose;
		
		// Static, so the last help started stays readable through the class.
		_lastHelpID = helpID;
		
		_currentPageIndex = 0;

		_dialogGameHelpCom = null;
		
		_currentHelpConfig = _cMng.GetGameHelpConfig(_lastHelpID);
		
		// A trailing ';' or a non-numeric entry makes int.Parse throw before any page is shown.
		string[] strs = _currentHelpConfig.helpPageGroup.Split(new char[]{';'});
		_lstPageID.Clear();
		for(int i=0; i<strs.Length; i++) {
			if(strs.Length < i) {
				break;
			}else {
				
				int pageID = int.Parse(strs[i]);
				_lstPageID.Add(pageID);
			}
		}
		
		ShowPage(_lstPageID[_currentPageIndex]);		
	}
	
	public void ShowPage(int pageID) {

		//create obj
		if(_dialogGameHelpCom == null) {
			GameObject temp = WZLZSpriteFactory.sharedPrefabManager().CreateHelp(_playerMapNode);
			_dialogGameHelpCom = temp.GetComponent<DialogGameHelp>();
		}

		// The close callback is handed to the dialog on every page; this manager never calls it
		// itself.
		_dialogGameHelpCom.Show(pageID, _currentPageIndex, _lstPageID.Count, _cbClose); 			
	}
	
	
	public void LastPage() {
		// Already on the first page, so nothing happens.
		if(_currentPageIndex <= 0) {
			return;
		}
		
		_currentPageIndex--;

		ShowPage(_lstPageID[_currentPageIndex]);		
	}
	
	public void NextPage() {
		
		
			_currentPageIndex++;
			
			// With 3 pages, NextPage from index 2 gives 3, so the dialog is closed and the next
			// BeginNewHelp creates a new one.
			if(_currentPageIndex >= _lstPageID.Count) {
				_currentPageIndex = 0;
				_dialogGameHelpCom.btnCloseClick(null);
				_dialogGameHelpCom = null;
			}else {
				ShowPage(_lstPageID[_currentPageIndex]);
			}
		
	}
}
