using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

/// <summary>
/// A resource icon that flies in an arc from where it was placed to its counter on the HUD, then
/// reports the landing and goes.
/// </summary>
public class ResourceMoveAnim : MonoBehaviour
{
	public UISprite spIcon;

	int _type;
	int _value;
	float _time;
	float _delay;
	float _height;
	float _elapsed;
	bool _isPlaying;
	Vector3 _startPos;
	Vector3 _targetPos;
	NORDETIATools.commonCallbackResource _cb;

	/// <summary>
	/// Flies for time seconds after delay, rising up to height over the straight line. cb gets
	/// the landing position, type (a WZLZResourceType) and value.
	/// </summary>
	public void Play(int type, int value, float time, float delay, float height, NORDETIATools.commonCallbackResource cb)
	{
		_type = type;
		_value = value;
		_time = time;
		_delay = delay;
		_height = height;
		_cb = cb;
		_elapsed = 0;

		spIcon.spriteName = UILogicTools.GetResourceSpriteName((WZLZResourceType)type);
		_startPos = transform.localPosition;
		_targetPos = getTargetPos((WZLZResourceType)type);
		_isPlaying = true;
	}

	void Update()
	{
		if (!_isPlaying)
		{
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed < _delay)
		{
			return;
		}

		float t = _time > 0 ? Mathf.Clamp01((_elapsed - _delay) / _time) : 1f;
		Vector3 pos = Vector3.Lerp(_startPos, _targetPos, t);
		// A parabola: 0 at both ends, height half-way.
		pos.y += _height * 4f * t * (1f - t);
		transform.localPosition = pos;

		if (t >= 1f)
		{
			_isPlaying = false;
			if (_cb != null)
			{
				_cb(pos, _type, _value);
			}
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The counter of that resource on the HUD the icon was placed in, in the icon's parent space;
	/// outside a HUD the parent's origin.
	/// </summary>
	Vector3 getTargetPos(WZLZResourceType type)
	{
		Transform parent = transform.parent;
		UIHudInfo hud = parent.GetComponent<UIHudInfo>();
		if (hud == null)
		{
			return Vector3.zero;
		}

		Animator node = null;
		if (type == WZLZResourceType.Star)
		{
			node = hud.animNodeStar;
		}
		else if (type == WZLZResourceType.Rainbow)
		{
			node = hud.animNodeRainbow;
		}
		else if (type == WZLZResourceType.Wing)
		{
			node = hud.animNodeWing;
		}
		else if (type == WZLZResourceType.Stamina)
		{
			node = hud.animNodeStamina;
		}
		else if (type == WZLZResourceType.Gold)
		{
			node = hud.animNodeGold;
		}
		else if (type == WZLZResourceType.Gem)
		{
			node = hud.animNodeGem;
		}
		if (node == null)
		{
			return Vector3.zero;
		}
		return parent.InverseTransformPoint(node.transform.position);
	}
}
