using UnityEngine;

/// <summary>
/// Frame animation on the sprite of its object: the sprite name steps through namePrefix + 1,
/// namePrefix + 2, ... namePrefix + frameCount at framesPerSecond, forever when loop, otherwise
/// loopTime times, then it stays on the last frame. A new prefix starts it again.
/// </summary>
public class UISpriteAnimationPlus : MonoBehaviour
{
	public string namePrefix = string.Empty;
	public int framesPerSecond = 15;
	public bool loop = false;
	public int loopTime = 1;
	// Frames in the atlas under namePrefix.
	public int frameCount = 8;

	UISprite _sprite;
	string _playingPrefix;
	int _frame;
	int _playedLoops;
	float _elapsed;
	bool _isPlaying;

	void Update()
	{
		if (string.IsNullOrEmpty(namePrefix) || framesPerSecond <= 0 || frameCount <= 0)
		{
			return;
		}
		if (namePrefix != _playingPrefix)
		{
			begin();
		}
		if (!_isPlaying)
		{
			return;
		}

		_elapsed += Time.deltaTime;
		float frameTime = 1f / framesPerSecond;
		while (_isPlaying && _elapsed >= frameTime)
		{
			_elapsed -= frameTime;
			nextFrame();
		}
	}

	void begin()
	{
		if (_sprite == null)
		{
			_sprite = GetComponent<UISprite>();
		}
		_playingPrefix = namePrefix;
		_frame = 0;
		_playedLoops = 0;
		_elapsed = 0;
		_isPlaying = true;
		showFrame();
	}

	void nextFrame()
	{
		if (_frame + 1 < frameCount)
		{
			_frame++;
			showFrame();
			return;
		}
		// The last frame has shown: one play is over.
		_playedLoops++;
		if (!loop && _playedLoops >= loopTime)
		{
			_isPlaying = false;
			return;
		}
		_frame = 0;
		showFrame();
	}

	void showFrame()
	{
		_sprite.spriteName = _playingPrefix + (_frame + 1);
	}

	/// <summary>
	/// Stops the animation and removes it from the sprite.
	/// </summary>
	public void destory()
	{
		_isPlaying = false;
		Destroy(this);
	}
}
