using UnityEngine;
using NorvaLin;

/// <summary>
/// Base of the game's dialogs: title and body labels, the OK and close buttons, the pop-in when
/// shown and the shrink when closed. hr runs on OK; hs and _cbClose run when the dialog closes.
/// </summary>
public class TTPDialogBase : MonoBehaviour
{
	public UILabel lblTitle;
	public UILabel lblBody;
	public UIButton btnOk;
	public UIButton btnClose;

	// Pop in when shown and shrink away when closed; without it the dialog appears and goes at once.
	public bool _isAnimShow = true;

	protected TTPTools.commonCallback hs;			// after the dialog closes
	protected TTPTools.commonCallback hr;			// on OK
	protected TTPTools.commonCallback _cbClose;		// after the dialog closes, after hs
	protected TTPTools.commonCallback _cbGiveUp;	// when the player taps close himself

	const float ShowTime = 0.3f;
	// Longer than the 0.2 s that a stage start waits after closing before its loading Invoke, so
	// the dialog still exists when that Invoke fires.
	const float CloseTime = 0.35f;
	static readonly Vector3 SmallScale = new Vector3(0.1f, 0.1f, 0.1f);

	protected virtual void Awake()
	{
		if (btnOk != null)
		{
			UIEventListener.Get(btnOk.gameObject).onClick += btnOkClick;
		}
		if (btnClose != null)
		{
			UIEventListener.Get(btnClose.gameObject).onClick += btnCloseClick;
		}
	}

	/// <summary>
	/// Shows the dialog as it is.
	/// </summary>
	public void Show()
	{
		doShowDialog();
	}

	/// <summary>
	/// A message dialog: cbOk runs after it closes, whichever button closed it (as DialogAlert and
	/// DialogNotice store theirs), then cbClose. A null text keeps the label's.
	/// </summary>
	public void Show(string title, string body, TTPTools.commonCallback cbOk = null, TTPTools.commonCallback cbClose = null, bool isAnimation = false)
	{
		if (title != null && lblTitle != null)
		{
			lblTitle.text = title;
		}
		if (body != null && lblBody != null)
		{
			lblBody.text = body;
		}
		hs = cbOk;
		_cbClose = cbClose;
		_isAnimShow = isAnimation;
		doShowDialog();
	}

	/// <summary>
	/// Activates the dialog; with _isAnimShow it scales up from small and then calls showDone,
	/// otherwise it is set to full size and showDone runs at once.
	/// </summary>
	protected virtual void doShowDialog()
	{
		gameObject.SetActive(true);
		if (_isAnimShow)
		{
			transform.localScale = SmallScale;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", ShowTime,
				"easetype", iTween.EaseType.easeOutBack, "oncomplete", "showDone", "oncompletetarget", gameObject));
		}
		else
		{
			transform.localScale = Vector3.one;
			showDone();
		}
	}

	/// <summary>
	/// The dialog stands at full size. Subclasses build here what needs the final layout.
	/// </summary>
	protected virtual void showDone()
	{
	}

	public virtual void btnOkClick(GameObject go)
	{
		if (hr != null)
		{
			hr();
		}
		close();
	}

	/// <summary>
	/// A tap on the close button (go set) gives up what the dialog offered; code that closes the
	/// dialog passes null and gives up nothing.
	/// </summary>
	public virtual void btnCloseClick(GameObject go)
	{
		if (go != null && _cbGiveUp != null)
		{
			_cbGiveUp();
		}
		close();
	}

	/// <summary>
	/// Runs hs and _cbClose, then destroys the dialog, after the shrink when _isAnimShow.
	/// </summary>
	protected virtual void close()
	{
		if (hs != null)
		{
			hs();
		}
		if (_cbClose != null)
		{
			_cbClose();
		}

		if (_isAnimShow)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", SmallScale, "time", CloseTime,
				"easetype", iTween.EaseType.easeInBack, "oncomplete", "closeDone", "oncompletetarget", gameObject));
		}
		else
		{
			closeDone();
		}
	}

	void closeDone()
	{
		Destroy(gameObject);
	}
}
