/*
 * Runs one step of an in-game tutorial, read from the game guide step config by id. Show lifts the
 * listed objects above the mask by changing their sorting layer and opens an optional text bubble.
 * It then either points a DragonBones finger at a target button and takes over its press handler,
 * or shows the dialog button and skip mark instead. On the guided press, onPressUIGuide hides the
 * guide, restores every sorting value recorded in _dicHightLightObjects, forwards the press to the
 * saved handler and calls the callback stored in hr. Show must run before ResetHightLight, because
 * Init creates the dictionary that both of them fill.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
using System;
using DragonBones;

public class DialogGameGuide : NORDETIADialogBase
{
	/** @brief 對話層 */
	public GameObject mask;
	/** @brief 訊息節點 */
	public GameObject goNodeMessage;
	/** @brief 訊息Label */
	public UILabel lblMessage;
	/** @brief 訊息角色 */
	public UISprite spMessageCharacter;
	/** @brief 教學點擊鈕 */
	public GameObject btnDialogue;
	/** @brief 手指節點 */
	public GameObject nodeFinger;
	/** @brief 對話動畫 */
	public Animator AnimMessage;
	/** @brief 點擊減頭 */
	public GameObject goArrow;
	/** @brief 略過符號 */
	public GameObject goSkipMark;
	/** @brief 紀錄原始物件按鈕Press事件 */
	public UIEventListener.BoolDelegate originalOnPress;
	/** @brief 紀錄原始物件按鈕Drag事件 */
	public UIEventListener.VectorDelegate originalOnPressDrag;
	/** @brief 是否需關閉UIEventListener */
	private bool _isRemoveListener;
	/** @brief 被提亮物件 list */
	private Dictionary<GameObject, SortingAttr> _dicHightLightObjects;
	/** @brief 龍骨箭號 */
	private UnityArmatureComponent _armature;

	/** @brief 初始化教學 */
	private void Init()
	{
		_isRemoveListener = false;
		originalOnPress = null;
		originalOnPressDrag = null;
		// Keys are highlighted objects. A value holds an object's earlier sorting layer and order,
		// or is null when the guide added the UIPanel itself.
		_dicHightLightObjects = new Dictionary<GameObject, SortingAttr>();
	}

	/** @brief 顯示指定ID對話 */
	public void Show(int id, NORDETIATools.commonCallback callBack = null)
	{
		Init();
		hr = callBack;
		var pointID = WZLZConfigManager.sharedConfigManager().GetGameGuideStepConfig(id);

		// 提亮Panel
		setAllHightLight(pointID.hightLightPathList);

		// 陰影
		mask.SetActive(pointID.isShowMask == 1);
		
		// 文字對話
		if(pointID.talkStringID!=0){
			string strDia = LocalTextManager.SharedTextManager().GetText (pointID.talkStringID);
			goNodeMessage.SetActive(true);
			lblMessage.text = strDia;
			// talkPostion holds "x;y" as floats, so "-200;150" puts the bubble at local x -200 and
			// y 150.
			var lstPos = pointID.talkPostion.Split(';');
			goNodeMessage.transform.localPosition = new Vector3(float.Parse(lstPos[0]), float.Parse(lstPos[1]), 0);
			// 判斷角色與否
			AnimMessage.transform.localScale = Vector3.one;
			AnimMessage.speed = 1.5f;
			AnimMessage.Play("Open");
			// An empty characterName hides the portrait and puts the label at x -371. With a name,
			// the sprite is resized to its pixel size and the label sits at x 25.
			if (pointID.characterName == string.Empty)
			{
				spMessageCharacter.gameObject.SetActive(false);
				lblMessage.transform.localPosition = new Vector3(-371, -12, 0);
			}
			else
			{
				spMessageCharacter.gameObject.SetActive(true);
				spMessageCharacter.spriteName = pointID.characterName;
				spMessageCharacter.MakePixelPerfect();
				lblMessage.transform.localPosition = new Vector3(25, -11, 0);
			}
			// The dialog button uses the same press handler, so tapping it ends the step the same
			// way. When a click target is set below, this button is deactivated.
			UIEventListener.Get(btnDialogue).onPress = onPressUIGuide;
		}
		else{
			goNodeMessage.SetActive(false);
		}
		
		// 手指遮蔽
		if(pointID.clickButtonPath!=string.Empty){
			// SetGuideUIBtn first places the finger at the button's world position, and
			// fingerOffset is then added in local units. For example, "10;-20" moves the finger 10
			// right and 20 down from the button. Both parts must be integers for int.Parse.
			SetGuideUIBtn(pointID.clickButtonPath);
			btnDialogue.SetActive(false);
			goSkipMark.SetActive(false);
			nodeFinger.SetActive (true);
			var fingerOffset = pointID.fingerOffset.Split(';');
			var offset = new Vector3(int.Parse(fingerOffset[0]), int.Parse(fingerOffset[1]), 0);
			nodeFinger.transform.localPosition += offset;
			nodeFinger.SetActive(true);
			// Only one finger armature is built per dialog, and later steps reuse the child
			// already under nodeFinger.
			if (nodeFinger.transform.childCount < 1)
			{
				createFinger();
			}
		}
		else{
			nodeFinger.SetActive (false);
			btnDialogue.SetActive(true);
			goSkipMark.SetActive(true);
		}
		
		// 點擊提示箭頭
		setArrow(pointID.arrowPath, pointID.arrowOffset);
	}

	/** @brief 設定箭頭 */
	private void setArrow(string path, string offsetStr)
	{
		// An empty arrowPath hides the arrow. Otherwise the path is relative to the GameScene
		// node, unlike the full path that SetGuideUIBtn searches.
		if (path != string.Empty)
		{
			goArrow.SetActive(true);
			string gamescenePath = "UI Root (2D)/Camera/Anchor/Panel/GameScene/";
			try
			{
				var obj = GameObject.Find (gamescenePath + path);
				if (obj != null)
				{
					// The arrow moves to the target's world position, and then arrowOffset "x;y"
					// is added in local integer units. When no target is found, the arrow stays
					// shown at its previous place.
					goArrow.transform.position = obj.transform.position;
					var lstArrowOffset = offsetStr.Split(';');
					Vector3 offset = new Vector3(int.Parse(lstArrowOffset[0]), int.Parse(lstArrowOffset[1]), 0);
					goArrow.transform.localPosition += offset;
				}
			}
			catch
			{
				// A malformed offset string throws from indexing or int.Parse and is only logged.
				Debug.LogError("catch：：："+"ArrowPath" + gamescenePath+path);
			}
		}
		else
		{
			goArrow.SetActive(false);
		}
	}

	/** @brief 監聽物件 */
	public void SetGuideUIBtn(string pathStr)
	{
		string gamescenePath = "UI Root (2D)/Camera/Anchor/Panel/GameScene/";
		try
		{
			// pathStr is searched as a full scene path, and the GameScene prefix appears only in
			// the log text.
			var btnGuide = GameObject.Find(pathStr);
			if (btnGuide == null)
			{
				Debug.LogError("(Guide)Not Find GuideButton：：：" + gamescenePath+pathStr);
			}
			
			// 檢查元件
			if (btnGuide.GetComponent<UIEventListener>())
			{
				//自行被掛上UIEventListener，故需remove
			} else if (btnGuide.GetComponent<UIButton>())
			{
				// A UIButton without a UIEventListener gets one from UIEventListener.Get below, so
				// this flag tells onPressUIGuide to destroy that added component afterwards.
				_isRemoveListener = true;
			} else
			{
				Debug.LogError("(Guide)Not Find UIEventListener or UIButton：：：" + gamescenePath+pathStr);
				// An object with neither component is left as it is, and the finger is not moved
				// onto it.
				return;
			}
			
			// Lowers local z by 1500. onPressUIGuide sets z back to 0 when the step ends.
			btnGuide.transform.localPosition = new Vector3(btnGuide.transform.localPosition.x, btnGuide.transform.localPosition.y, btnGuide.transform.localPosition.z - 1500);
			nodeFinger.transform.position = btnGuide.transform.position;
			// Deactivating and reactivating runs the object's disable and enable callbacks again
			// after the move.
			btnGuide.SetActive(false);
			btnGuide.SetActive(true);	//活化
			// An existing press handler is kept so the guided press can be forwarded to it.
			// Without one, originalOnPress stays null from Init.
			if (UIEventListener.Get(btnGuide).onPress != null)
			{
				originalOnPress = UIEventListener.Get(btnGuide).onPress;
			}
			UIEventListener.Get(btnGuide).onPress = onPressUIGuide;
		}
		catch
		{
			Debug.LogError("(Guide)Not Find GuideButton：：：" + gamescenePath+pathStr);
		}
	}

	/** @brief 按鈕事件 */
	private void onPressUIGuide(GameObject button,bool isPressed)
	{
		// Only the press-down event ends the step and the release is ignored, which is why the
		// saved handler is sent both events below.
		if (!isPressed)
		{
			return;
		}
		removeAllHightLight();
		nodeFinger.SetActive (false);
		goNodeMessage.SetActive (false);
		mask.SetActive (false);

		if (originalOnPress != null)
		{
			// The saved handler receives a full press and then a release, so code that acts on
			// release still runs.
			originalOnPress (button, true);
			originalOnPress (button, false);
		}
		// Restoring the original handler, or none, means later presses bypass the guide.
		UIEventListener.Get(button).onPress = originalOnPress;

		if (_isRemoveListener)
		{
			UIEventListener uiEvt = button.GetComponent<UIEventListener>();
			GameObject.Destroy(uiEvt);
		}
		button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, 0);
		// The step callback runs last, after highlights, handler and z position are restored.
		if (hr !=null)
		{
			hr ();
		}
	}

	/** @brief 顯示所有亮點 */
	private void setAllHightLight(string lstPath)
	{
		// hightLightPathList is ";"-separated and relative to GameScene, so "A/B;C" highlights
		// GameScene/A/B and GameScene/C. Empty entries, such as one from a trailing ";", are
		// skipped in setHightLightFromPath.
		if (lstPath == string.Empty) { return;}
		string[] sArray = lstPath.Split(';');
		foreach (string sObjPath in sArray)
		{
			setHightLightFromPath(sObjPath);
		}
	}

	/** @brief 顯示亮點 */
	private void setHightLightFromPath(string path)
	{
		if (path == string.Empty) { return;}
		try
		{
			string gamescenePath = "UI Root (2D)/Camera/Anchor/Panel/GameScene/";
			
			var objectPath = GameObject.Find(gamescenePath + path);
			TTPLogger.Log (gamescenePath + path);
			if (objectPath == null)
			{
				Debug.LogError("(Guide)Not Find GuideButton：：：" + gamescenePath + path);
				return;
			}
			
			//尋找Dragonbone物件
			SpriteTile tile = objectPath.GetComponent<SpriteTile>();
			// A SpriteTile with an armature moves to HightLightLayer2 at order 0, and its old
			// layer and order are recorded. No UIPanel is added to it.
			if (tile != null && tile._armature != null)
			{
				SortingAttr s = new SortingAttr();
				s.SortingLayer = tile.GetSortingLayer();
				s.SortingOrder = tile.GetSortingOrder();

				_dicHightLightObjects.Add(objectPath, s);
				tile.SetSortLayer(WZLZDefine.HightLightLayer2, 0);
				return;
			}
			
			//判斷是否有Panel
			UIPanel dragPanel = objectPath.GetComponent<UIPanel> ();
			// An existing UIPanel keeps its old layer and order in the map. A panel added here is
			// stored with a null value so that removeAllHightLight destroys it. Either way, the
			// panel goes to HightLightLayer1 at order 4.
			if (dragPanel != null)
			{
				SortingAttr s = new SortingAttr();
				s.SortingLayer = dragPanel.sortingLayerName;
				s.SortingOrder = dragPanel.sortingOrder;
				dragPanel.sortingLayerName = WZLZDefine.HightLightLayer1;
				dragPanel.sortingOrder = 4;
				_dicHightLightObjects.Add(objectPath, s);
			}
			else
			{
				dragPanel = objectPath.AddComponent<UIPanel> ();
				dragPanel.sortingLayerName = WZLZDefine.HightLightLayer1;
				dragPanel.sortingOrder = 4;
				_dicHightLightObjects.Add(objectPath, null);
			}
			// Toggling the object runs its enable callbacks again after the panel change.
			dragPanel.gameObject.SetActive(false);
			dragPanel.gameObject.SetActive(true);
		}
		catch
		{
			string gamescenePath = "UI Root (2D)/Camera/Anchor/Panel/GameScene/";
			Debug.LogError("(Guide)Not Find GuideButton：：：" + gamescenePath+path);
		}
	}

	/** @brief 切換亮點指定物件 */
	public void ResetHightLight(List<GameObject> lstHightLight)
	{
		// Current highlights are restored first, so each saved value is applied before new entries
		// replace the map's contents.
		removeAllHightLight();
		foreach(var hightLightObj in lstHightLight)
		{
			// KGFGlobals returns a full path. Removing the GameScene prefix gives the relative
			// form that setHightLightFromPath prefixes again. Replace removes every occurrence of
			// the prefix, not only the leading one.
			var fullPath = KGFGlobals.GetObjectPath(hightLightObj);
			string gamescenePath = "UI Root (2D)/Camera/Anchor/Panel/GameScene/";
			var removeString = fullPath.Replace(gamescenePath,string.Empty);
			setHightLightFromPath(removeString);
		}
	}

	/** @brief 移除所有亮點 */
	private void removeAllHightLight()
	{
		foreach(var hightLightObj in _dicHightLightObjects)
		{
			GameObject obj = hightLightObj.Key;
			// Tiles are checked first, in the same order setHightLightFromPath used when it chose
			// what to record.
			SpriteTile tile = obj.GetComponent<SpriteTile>();
			if (tile != null && tile._armature != null)
			{
				SortingAttr s = hightLightObj.Value;
				tile.SetSortLayer(s.SortingLayer, s.SortingOrder);
				continue;
			}
			UIPanel hightPanel = obj.GetComponent<UIPanel>();
			// A null value marks a panel the guide added, and DestroyImmediate removes it at once
			// rather than at frame end.
			if (hightLightObj.Value == null)
			{
				GameObject.DestroyImmediate(hightPanel);
			} else if (hightPanel != null)
			{
				SortingAttr s = hightLightObj.Value;
				hightPanel.sortingLayerName = s.SortingLayer;
				hightPanel.sortingOrder = s.SortingOrder;
			}
		}
		// The map is cleared after the loop, because a Dictionary cannot change while it is being
		// enumerated.
		_dicHightLightObjects.Clear();
	}

	/** @brief 創建手指物件 */
	private void createFinger()
	{
		int fingerScale = 120;
		// Builds the armature named "Finger" from the DragonBones factory. When none is built,
		// only a warning is logged and the finger node stays empty.
		_armature = UnityFactory.factory.BuildArmatureComponent("Finger");
		if (_armature == null)
		{
			Debug.LogWarning("Can NOT Find DragonBone Finger ");
			return;
		}
		GameObject goArmature = _armature.gameObject;
		goArmature.transform.parent = nodeFinger.transform;
		// The finger sits at a fixed offset from the node and 100 units lower in local z. Its x
		// and y scale become 120 while its z scale is kept.
		goArmature.transform.localPosition = new Vector3(15, 30, -100);
		goArmature.transform.localEulerAngles = Vector3.zero;

		Vector3 scale = goArmature.transform.localScale;
		goArmature.transform.localScale = new Vector3(fingerScale, fingerScale, scale.z);
		_armature.sortingLayerName = WZLZDefine.HightLightLayer3;
		_armature.animation.Play("finger", -1);
	}

	/** @brief 銷毀時也刪除相關物件 */
	private void OnDestroy()
	{
		if (_armature != null)
		{ 
			// Releases the finger armature built by createFinger when the dialog is destroyed.
			_armature.Dispose(true);
		}
	}

	/** @brief 私有類別，紀錄Sorting */
	internal class SortingAttr
	{
		/// <summary>
		/// Sorting layer name and order captured before highlighting, so they can be written back.
		/// </summary>
		public string SortingLayer;
		public int SortingOrder;
	}
}
