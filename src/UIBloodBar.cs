using UnityEngine;

/// <summary>
/// Blood bar over a tile: keeps the max and current blood, shows them as the bar's width and as
/// "current/max", and is shown for a moment after a hit or a tap.
/// </summary>
public class UIBloodBar : MonoBehaviour
{
	public GameObject goBloodBar;
	public UISprite spriteBlood;
	public UILabel lblBlood;
	// Width in pixels of the bar at full blood.
	public int bloodBarMaxLength = 40;
	// Seconds the bar stays shown.
	public float showTime = 2.5f;

	int _maxBlood = 1;
	int _currentBlood;

	/// <summary>
	/// Sets the values and keeps the bar hidden until it is asked for.
	/// </summary>
	public void InitBlood(int maxBlood, int currentBlood)
	{
		_maxBlood = maxBlood;
		_currentBlood = currentBlood;
		updateBar();
		HideBloodBar();
	}

	/// <summary>
	/// A hit changed the blood: the bar is updated and shown.
	/// </summary>
	public void SetCurrentBlood(int currentBlood)
	{
		_currentBlood = currentBlood;
		updateBar();
		ShowBloodBar();
	}

	/// <summary>
	/// Shows the bar; it hides showTime seconds after the last call.
	/// </summary>
	public void ShowBloodBar()
	{
		goBloodBar.SetActive(true);
		CancelInvoke("HideBloodBar");
		Invoke("HideBloodBar", showTime);
	}

	public void HideBloodBar()
	{
		goBloodBar.SetActive(false);
	}

	void updateBar()
	{
		// Half blood on a 40 px bar gives 20 px.
		float percent = _maxBlood > 0 ? Mathf.Clamp01((float)_currentBlood / _maxBlood) : 0f;
		spriteBlood.width = (int)(percent * bloodBarMaxLength);
		lblBlood.text = _currentBlood + "/" + _maxBlood;
	}
}
