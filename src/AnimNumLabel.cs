using UnityEngine;

/// <summary>
/// A number label that counts from the shown number to a new one over a short time.
/// </summary>
public class AnimNumLabel : MonoBehaviour
{
	public UILabel lblNum;
	public float duration = 0.5f;

	int _from;
	int _to;
	int _current;
	float _duration;
	float _elapsed;
	bool _isPlaying;

	/// <summary>
	/// Counts from the shown number to num over the default duration.
	/// </summary>
	public void setAnimNum(int num)
	{
		setAnimNum(_current, num, duration);
	}

	public void setAnimNum(int num, float time)
	{
		setAnimNum(_current, num, time);
	}

	public void setAnimNum(int from, int to, float time)
	{
		_from = from;
		_to = to;
		_duration = time;
		_elapsed = 0;
		_isPlaying = true;
		showNum(from);
		// A zero time shows the end number at once.
		if (time <= 0)
		{
			finish();
		}
	}

	void Update()
	{
		if (!_isPlaying)
		{
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed >= _duration)
		{
			finish();
			return;
		}
		showNum(Mathf.RoundToInt(Mathf.Lerp(_from, _to, _elapsed / _duration)));
	}

	void finish()
	{
		_isPlaying = false;
		showNum(_to);
	}

	void showNum(int num)
	{
		_current = num;
		lblNum.text = num.ToString();
	}
}
