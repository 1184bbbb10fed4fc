/*
 * Runs one step of the guide, read from the guide step config. Show can lift extra objects listed
 * in otherHightLightPath, or the target button alone, onto the top sorting layer. It then either
 * points a DragonBones finger at the target and takes over its click, or shows the dialog button.
 * onClickUIGuide hides the guide, runs the saved click, restores the button's handler, undoes
 * highlighting through removeHightLight and then calls the callback in hr. _savedPanels lasts
 * across steps and keeps each original panel's sorting until releasePanel writes it back.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
using DragonBones;

public class DialogGuide : NORDETIADialogBase
{
	/** @brief 對話層 */
	public GameObject screenBlock;
	/** @brief 陰影層 */
	public GameObject mask;
	/** @brief 對話節點 */
	public GameObject goNodeDialogue;
	/** @brief 文字節點 */
	public GameObject goNodeMessage;
	/** @brief 對話Label */
	public UILabel lblDialogue;
	/** @brief 訊息Label */
	public UILabel lblMessage;
	/** @brief 對話角色 */
	public UISprite spCharacter;
	/** @brief 訊息角色 */
	public UISprite spMessageCharacter;
	/** @brief 教學點擊鈕 */
	public GameObject btnDialogue;
	/** @brief 手指節點 */
	public GameObject nodeFinger;
	/** @brief 對話動畫 */
	public Animator AnimDialogue;
	/** @brief 訊息動畫 */
	public Animator AnimMessage;
	/** @brief 略過符號 */
	public GameObject goSkipMark;
	/** @brief 紀錄原始物件按鈕OnClick事件 */
	[HideInInspector]
	public UIEventListener.VoidDelegate originalOnClick;
	/** @brief 是否需關閉UIEventListener */
	private bool _isRemoveListener;
	/** @brief 點擊目標物件 */
	private GameObject _hightObj;
	/** @brief 需要一同遮罩錯誤的物件 */
	private List<GameObject> _lsthightObjs;
	/** @brief 龍骨箭號 */
	private UnityArmatureComponent _armature;
	/** @brief 物件原有UIPanel的排序設定 */
	private Dictionary<UIPanel, KeyValuePair<int, string>> _savedPanels = new Dictionary<UIPanel, KeyValuePair<int, string>>();

	/** @brief 初始化教學 */
	private void Init()
	{
		// Init rebuilds the per-step state, but _savedPanels is not reset and keeps any panels
		// still awaiting release.
		_lsthightObjs = new List<GameObject>();
		_isRemoveListener = false;
		originalOnClick = null;
		_hightObj = null;
		nodeFinger.SetActive (false);
	}

	/** @brief 顯示指訂對話 */
	public void Show(int id, NORDETIATools.commonCallback callBack = null)
	{
		Init();
		hr = callBack;
		var pointID = WZLZConfigManager.sharedConfigManager().GetGuideStepConfig(id);
		
		// 陰影
		mask.SetActive(pointID.isShowMask == 1);

		// 顯示對話
		if(pointID.talkStringID!=0){
			string strDia = LocalTextManager.SharedTextManager().GetText (pointID.talkStringID);
			goNodeDialogue.SetActive(false);
			goNodeMessage.SetActive(true);
			lblMessage.text = strDia;
			var lstPos = pointID.talkPostion.Split(';');
			// talkPostion is "x;y" in floats. The label is always at x -371 because the portrait
			// is always hidden here.
			goNodeMessage.transform.localPosition = new Vector3(float.Parse(lstPos[0]), float.Parse(lstPos[1]), 0);
			// 判斷角色與否
			AnimMessage.transform.localScale = Vector3.one;
			AnimMessage.speed = 1.5f;
			AnimMessage.Play("Open");
			spMessageCharacter.gameObject.SetActive(false);
			lblMessage.transform.localPosition = new Vector3(-371, 0, 0);
			// The dialog button ends the step with the same click handler a guided button gets.
			UIEventListener.Get(btnDialogue).onClick = onClickUIGuide;
		}
		else{
			goNodeDialogue.SetActive(false);
			goNodeMessage.SetActive(false);
		}

		// 取得需提亮的物件
		if (pointID.otherHightLightPath != string.Empty && pointID.otherHightLightPath != string.Empty )
		{
			// Each entry is a full scene path, and its index becomes its sorting order, so "A;B"
			// puts A at order 0 and B at order 1. A path that finds nothing is still added as
			// null, and removeHightLight later logs it.
			var lstHightLightObjsPath = pointID.otherHightLightPath.Split(';');
			foreach (string objName in lstHightLightObjsPath)
			{
				var objTemp = GameObject.Find(objName);
				setHightLight(objTemp, _lsthightObjs.Count);
				_lsthightObjs.Add(objTemp);
			}
		}
				
		// 手指遮蔽
		if(pointID.clickButtonPath!=string.Empty){
			// SetGuideUIBtn moves the finger onto the button in world space first. Then
			// arrowOffset "x;y" is added in local integer units, and arrowRotation "x;y;z" sets
			// Euler angles, so "0;0;90" turns the finger 90 degrees about z.
			SetGuideUIBtn(pointID.clickButtonPath, pointID.otherHightLightPath);
			btnDialogue.SetActive(false);
			goSkipMark.SetActive(false);
			var lstArrowOffset = pointID.arrowOffset.Split(';');
			var offset = new Vector3(int.Parse(lstArrowOffset[0]), int.Parse(lstArrowOffset[1]), 0);
			nodeFinger.transform.localPosition += offset;
			var lstArrowRotation = pointID.arrowRotation.Split(';');
			var Rotation = new Vector3(int.Parse(lstArrowRotation[0]), int.Parse(lstArrowRotation[1]), int.Parse(lstArrowRotation[2]));
			nodeFinger.transform.localRotation = Quaternion.Euler(Rotation);
			nodeFinger.SetActive(true);
			// Only one finger armature is built, and later steps reuse it.
			if (nodeFinger.transform.childCount < 1)
			{
				createFinger();
			}
			screenBlock.SetActive(true);
		}
		else{
			btnDialogue.SetActive(true);
			goSkipMark.SetActive(true);
			screenBlock.SetActive(true);
		}
	}
	
	/** @brief 監聽物件 */
	public void SetGuideUIBtn(string pathStr, string hightLightPath = null)
	{
		try
		{
			var btnGuide = GameObject.Find(pathStr);
			// 第一個找到的物件
			if (_hightObj == null && _lsthightObjs.Count<1)
			{
				_hightObj = btnGuide;
				setHightLight(_hightObj);
			}
			if (btnGuide == null)
			{
				Debug.LogError("(Guide)Not Find GuideButton：：：" + pathStr);
			}
			
			// 檢查元件
			if (btnGuide.GetComponent<UIEventListener>())
			{
				//自行被掛上UIEventListener，故需remove
			} else if (btnGuide.GetComponent<UIButton>())
			{
				// A UIButton without a UIEventListener gets one from UIEventListener.Get below,
				// and onClickUIGuide destroys that added component afterwards.
				_isRemoveListener = true;
			} else
			{
				Debug.LogError("(Guide)Not Find UIEventListener or UIButton：：：" + pathStr);
				return;
			}
			
			// The target's z is not changed here; setHightLight changes it only when it highlights
			// the target.
			nodeFinger.transform.position = btnGuide.transform.position;
			// An existing click handler is kept so onClickUIGuide can run it once.
			if (UIEventListener.Get(btnGuide).onClick != null)
			{
				originalOnClick = UIEventListener.Get(btnGuide).onClick;
			}
			UIEventListener.Get(btnGuide).onClick = onClickUIGuide;
		}
		catch
		{
			Debug.LogError("(Guide)Not Find GuideButton：：：" + pathStr);
		}
	}

	/** @brief 設定提亮物件 */
	private void setHightLight(GameObject hightObj, int sortingOrder = 4)
	{
		if (hightObj == null)
		{
			return;
		}
		// Lowers z by 1200, and removeHightLight later sets z to 0.
		hightObj.transform.localPosition = new Vector3(hightObj.transform.localPosition.x, hightObj.transform.localPosition.y, hightObj.transform.localPosition.z - 1200);
		UIPanel dragPanel = hightObj.GetComponent<UIPanel> ();
		if (dragPanel == null)
		{
			dragPanel = hightObj.AddComponent<UIPanel> ();
		}
		else if (!_savedPanels.ContainsKey(dragPanel))
		{
			_savedPanels[dragPanel] = new KeyValuePair<int, string>(dragPanel.sortingOrder, dragPanel.sortingLayerName);
		}
		// The panel is always set, even a pre-existing one. A pre-existing one is restored later,
		// an added one is destroyed.
		dragPanel.sortingOrder = sortingOrder;
		dragPanel.sortingLayerName = WZLZDefine.TopLayer;
		// Toggling the object runs its disable and enable callbacks after the panel change.
		hightObj.SetActive(false);
		hightObj.SetActive (true);
	}

	/** @brief 按鈕事件 */
	private void onClickUIGuide(GameObject button)
	{
		nodeFinger.SetActive (false);
		goNodeDialogue.SetActive (false);
		goNodeMessage.SetActive (false);
		if (originalOnClick != null)
		{
			// The original click handler runs once.
			originalOnClick (button);
		}
		// The original click handler, or none, takes back the click so later clicks skip the guide.
		UIEventListener.Get(button).onClick = originalOnClick;
		if (_isRemoveListener)
		{
			UIEventListener uiEvt = button.GetComponent<UIEventListener>();
			GameObject.Destroy(uiEvt);
		}
		
		// Highlights are removed after the original click runs, and the step callback runs last.
		removeHightLight();
		if (hr !=null)
		{
			hr ();
		}
	}

	/** @brief 移除所有亮點 */
	private void removeHightLight()
	{
		// _hightObj is set only when the target was highlighted alone. Objects from
		// otherHightLightPath are released from _lsthightObjs.
		if (_hightObj != null)
		{
			_hightObj.transform.localPosition = new Vector3(_hightObj.transform.localPosition.x, _hightObj.transform.localPosition.y, 0);
			UIPanel dragPanel = _hightObj.GetComponent<UIPanel> ();
			if (dragPanel != null)
			{
				// A UIPanel the target had before the guide is restored, an added one is destroyed.
				releasePanel(dragPanel);
			}
		}
		foreach (GameObject hightObj in _lsthightObjs)
		{
			if (hightObj != null)
			{
				hightObj.transform.localPosition = new Vector3(hightObj.transform.localPosition.x, hightObj.transform.localPosition.y, 0);
				UIPanel dragPanel = hightObj.GetComponent<UIPanel> ();
				if (dragPanel != null)
				{
					releasePanel(dragPanel);
				}
			}
			else
			{
				Debug.LogWarning("[guide]Remove HightLight: HightLight is null");
			}
		}
	}

	/** @brief 還原或移除提亮用的UIPanel */
	private void releasePanel(UIPanel dragPanel)
	{
		KeyValuePair<int, string> saved;
		// A recorded panel gets its order and layer back and leaves the map. Any other panel was
		// added by setHightLight and is destroyed at frame end.
		if (_savedPanels.TryGetValue(dragPanel, out saved))
		{
			dragPanel.sortingOrder = saved.Key;
			dragPanel.sortingLayerName = saved.Value;
			_savedPanels.Remove(dragPanel);
		}
		else
		{
			GameObject.Destroy(dragPanel);
		}
	}

	/** @brief 創建手指物件 */
	private void createFinger()
	{
		int fingerScale = 120;
		// Builds the "Finger" armature from the DragonBones factory, or only logs a warning when
		// none is built.
		_armature = UnityFactory.factory.BuildArmatureComponent("Finger");
		if (_armature == null)
		{
			Debug.LogWarning("Can NOT Find DragonBone Finger ");
			return;
		}
		GameObject goArmature = _armature.gameObject;
		goArmature.transform.parent = nodeFinger.transform;
		goArmature.transform.localPosition = new Vector3(20, 20, -100);
		goArmature.transform.localEulerAngles = Vector3.zero;

		Vector3 scale = goArmature.transform.localScale;
		goArmature.transform.localScale = new Vector3(fingerScale, fingerScale, scale.z);
		_armature.sortingLayerName = WZLZDefine.HightLightLayer2;
		_armature.animation.Play("finger", -1);
	}

	private void OnDestroy()
	{
		if (_armature != null)
		{ 
			// Releases the finger armature built by createFinger when the dialog is destroyed.
			_armature.Dispose(true);
		}
	}

}
