using UnityEngine;

/// <summary>
/// The "researching" text of a lab item: while active it appends one to three dots in turn.
/// </summary>
public class UIResearchTextAnim : MonoBehaviour
{
	public UILabel _lblResearchText;
	// Seconds between two dot steps.
	public float interval = 0.4f;

	string _baseText;
	int _dots;
	float _elapsed;
	bool _isActive;

	/// <summary>
	/// true starts the dots on the label's current text; false stops them and puts that text back.
	/// </summary>
	public void ActiveAnim(bool isActive)
	{
		if (isActive == _isActive)
		{
			return;
		}
		_isActive = isActive;
		if (isActive)
		{
			_baseText = _lblResearchText.text;
			_dots = 0;
			_elapsed = 0;
		}
		else
		{
			_lblResearchText.text = _baseText;
		}
	}

	void Update()
	{
		if (!_isActive)
		{
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed < interval)
		{
			return;
		}
		_elapsed -= interval;
		_dots = (_dots + 1) % 4;
		_lblResearchText.text = _baseText + new string('.', _dots);
	}
}
