using UnityEngine;

/// <summary>
/// The one waiting mask: while shown it covers the screen with its label, so nothing else can be
/// tapped until a server answer hides it.
/// </summary>
public class UIWaitingMask : MonoBehaviour
{
	public UILabel lblText;

	static UIWaitingMask _instance;

	/// <summary>
	/// The mask of the scene, or, when the scene holds none, one built here with its label.
	/// </summary>
	public static UIWaitingMask Intance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("UIWaitingMask");
			go.SetActive(false);
			UIWaitingMask mask = go.AddComponent<UIWaitingMask>();
			GameObject goLabel = new GameObject("lblText");
			goLabel.transform.parent = go.transform;
			mask.lblText = goLabel.AddComponent<UILabel>();
			_instance = mask;
		}
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	public void Show(string text)
	{
		lblText.text = text;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public bool IsShow()
	{
		return gameObject.activeSelf;
	}
}
