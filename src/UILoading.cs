/*
 * Runs a full-screen loading cover and removes it after timed steps. The cover is either a login
 * dialog with a help dialog or a cloud skeletal animation. PlayShowAnim picks the cover, stores
 * the callback, sets _isShow and schedules playShowAnimDone. PlayHideAnim schedules a closing
 * step, then playHideAnimDone, which runs the caller's callback and then Hide to reset everything.
 * Awake registers each instance in gIntance, so the last one awakened is what sharedIntance
 * returns.
 */
using static NorvaLin.NORDETIATools;
using static NorvaLin.TTPTools;
using UnityEngine;
using DragonBones;
using WuZiLianZhu;
using System;

public class UILoading : MonoBehaviour
{
	public GameObject goLeftCloud;
	public GameObject goRightCloud;
	public DialogLoading dialogLoading;
	public GameObject nodeCloud;

	private DialogLoadingHelp _dialog;
	private UnityArmatureComponent _armatureCloud;
	/// <summary>
	/// Seconds between the closing step and the hide callback, also used as the tween time in
	/// playHideAnim.
	/// </summary>
	private float _HideDuration = 0.9f;
	private float _ShowDuration = 0.65f;
	private float _cloudOpenDuration = 1.0f;

	private commonCallback _cbShowDone;
	private commonCallback _cbHideDone;
	/// <summary>
	/// Cleared as soon as a hide is scheduled, so a second PlayHideAnim during the hide delay runs
	/// its callback at once.
	/// </summary>
	private bool _isShow = false;

	public static UILoading gIntance;

	public static UILoading sharedIntance()
	{
		return gIntance;
	}

	// Use this for initialization
	void Awake()
	{
		gIntance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Starting hidden turns off the dialog, both cloud objects and any cloud animation before
		// the first show.
		this.Hide();

		initCloudScale();
	}

	public void Hide()
	{
		dialogLoading.gameObject.SetActive(false);
		if (_dialog != null)
		{
			Destroy(_dialog);
		}

		goLeftCloud.SetActive(false);
		goRightCloud.SetActive(false);
		_isShow = false;

		hideCloud();
		hideLoading2();
	}

	// 预留适配方法
	void initCloudScale()
	{
		float curSizeAspectRatio = (float)Screen.width / (float)Screen.height;
		// The reference ratio is 9:16. At 1440x1920 the ratio is 0.75, 0.75/0.5625 rounds to 1.33,
		// plus 0.01 gives an x scale of 1.34. At exactly 9:16 neither branch runs.
		if (curSizeAspectRatio > 0.5625f)
		{
			float scaleValue = (float)System.Math.Round((curSizeAspectRatio / 0.5625f), 2) + 0.01f;
			nodeCloud.transform.localScale = new Vector3(scaleValue, 1, 1);
		}
		else if (curSizeAspectRatio < 0.5625f)
		{
			Debug.Log("<9f / 16f");
			// At 1080x2400 the ratio is 0.45, 0.5625/0.45 is 1.25, so the y scale becomes 1.26.
			float scaleValue = (float)System.Math.Round((0.5625f / curSizeAspectRatio), 2) + 0.01f;
			nodeCloud.transform.localScale = new Vector3(1, scaleValue, 1);
		}
	}

	public void ShowLoginLoading()
	{
		dialogLoading.gameObject.SetActive(true);
		dialogLoading.Show();
	}

	public void ShowCloudLoading()
	{
		ShowCloud();
	}

	public void PlayShowAnim(commonCallback cb = null, bool isShowHelp = false)
	{
		if (_isShow)
		{
			return;
		}

		// A hide still under way ends now, so its late steps cannot close this show.
		if (IsInvoking("playHideAnimDone"))
		{
			CancelInvoke("hideLoading2");
			CancelInvoke("hideLoading3");
			CancelInvoke("playHideAnimDone");
			playHideAnimDone();
		}

		float delayTime = 0;
		if (isShowHelp)
		{
			ShowLoginLoading();
			showHelpText();

			// The help cover waits one second, the cloud cover waits for its opening clip.
			delayTime = 1;
		}
		else
		{
			ShowCloudLoading();

			delayTime = _cloudOpenDuration;
		}

		_cbShowDone = cb;
		_isShow = true;

        PlayerPrefs.Save();

		// With the help cover the callback fires at 0.65 + 1 = 1.65 seconds.
		Invoke("playShowAnimDone", _ShowDuration + delayTime);
	}

	void playShowAnim(GameObject go, Vector3 startPos)
	{
		if (go == null)
		{
			return;
		}

		// Stopping earlier tweens first keeps two moves from fighting over the position.
		iTween.Stop(go);
		go.SetActive(true);
		go.transform.localPosition = startPos;
		iTween.MoveTo(go, iTween.Hash(
			"position", Vector3.zero,
			"islocal", true,
			"time", _ShowDuration,
			"easetype", iTween.EaseType.linear
		));
	}

	void playShowAnimDone()
	{
		if (_cbShowDone != null)
		{
			_cbShowDone();
		}
	}

	public void PlayHideAnim(commonCallback cb = null)
	{
		if (!_isShow)
		{
			if (cb != null)
			{
				cb();
			}

			return;
		}

		_cbHideDone = cb;

		float delayTime = 0.7f;
		// The login dialog is only active after a help-cover show. In that case the dialogs close
		// at 1.0 seconds and the callback runs at 1.9. Otherwise the closing cloud clip starts at
		// 0.7 and the callback runs at 1.6.
		if (dialogLoading.gameObject.activeSelf)
		{
			delayTime += 0.3f;

			Invoke("hideLoading2", delayTime);
		}
		else
		{
			Invoke("hideLoading3", delayTime);
		}

		delayTime += _HideDuration;
		Invoke("playHideAnimDone", delayTime);

		_isShow = false;
	}

	void playHideAnimDone()
	{
		if (_cbHideDone != null)
		{
			_cbHideDone();
		}

		Hide();
	}

	void playHideAnim(GameObject go, Vector3 desPos, float delay)
	{
		if (go == null)
		{
			return;
		}

		iTween.Stop(go);
		go.SetActive(true);
		go.transform.localPosition = Vector3.zero;
		iTween.MoveTo(go, iTween.Hash(
			"position", desPos,
			"islocal", true,
			"time", _HideDuration,
			"easetype", iTween.EaseType.linear,
			"delay", delay
		));
	}

	void showHelpText()
	{
		// The help dialog is created under this object's parent and kept in _dialog so
		// hideLoading2 can close it.
		GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogLoadingHelp(transform.parent.gameObject);
		DialogLoadingHelp dialog = goDialog.GetComponent<DialogLoadingHelp>();
		dialog.Show();

		_dialog = dialog;
	}

	void hideLoading2()
	{
		if (dialogLoading != null)
		{
			dialogLoading.btnCloseClick(null);
		}

		if (_dialog != null)
		{
			_dialog.btnCloseClick(null);
		}
	}

	//cloud加载
	public void ShowCloud()
	{
		// The armature is built on first use and reused by later shows.
		if (_armatureCloud == null)
		{
			createCloud();
		}

		// The play count of 1 runs the opening clip once.
		_armatureCloud.animation.Play("cloud1", 1);
	}

	private void createCloud()
	{
		int scalex = 154;

		_armatureCloud = UnityFactory.factory.BuildArmatureComponent("cloud");

		if (_armatureCloud == null)
		{
			Debug.LogWarning("Can NOT Find DragonBone wave " );
			return;
		}

		GameObject goThis = _armatureCloud.gameObject;
		goThis.transform.parent = nodeCloud.transform;
		goThis.transform.localPosition = new Vector3(0, 0, 0);
		goThis.transform.localEulerAngles = Vector3.zero;
		Vector3 ls = goThis.transform.localScale;
		// The z scale is kept, and x and y are both set to 154.
		goThis.transform.localScale = new Vector3(scalex, scalex, ls.z);

		_armatureCloud.sortingLayerName = WZLZDefine.TopLayer;
		_armatureCloud.sortingOrder = 3;
	}
	
	void hideLoading3()
	{
		if (_armatureCloud != null)
		{
			_armatureCloud.animation.Play("cloud2", 1);
		}
	}

	void hideCloud()
	{
		if (_armatureCloud != null)
		{
			_armatureCloud.animation.Stop();
		}
	}
}
