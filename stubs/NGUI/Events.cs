// Stand-in for NGUI's input side: EventDelegate, UIEventListener, UIButton, UIToggle, UIPopupList,
// UIInput, UIScrollBar and UIPlaySound. A tap is the message OnClick sent to the tapped object (a
// press OnPress(bool), a drag OnDragStart then OnDrag(Vector2)); each of these components answers
// the messages as NGUI's do. A button switched off with UIButton.isEnabled = false has no collider
// in NGUI, so its object gets no taps: the components here ignore them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A call to make when something happens: a C# callback, or, in a prefab's clone, the same method named
/// on the clone's behaviour (the form a scene stores).
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	/// <summary>
	/// Runs the callback, or the named method of the target (public or not, no parameters).
	/// Returns whether there was something to run.
	/// </summary>
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			MethodInfo method = mTarget.GetType().GetMethod(mMethodName,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null)
			{
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
				return false;
			}
			method.Invoke(mTarget, null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs every delegate of the list in order. A delegate may change the list while it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count)
				{
					break;
				}
				if (list[i] != del)
				{
					continue;
				}
			}
			++i;
		}
	}
}

/// <summary>
/// Shared checks of the stand-in.
/// </summary>
static class NGUIEvents
{
	/// <summary>
	/// An object gets touches unless one of its buttons is switched off (NGUI turns the button's
	/// collider off then).
	/// </summary>
	internal static bool AcceptsTouch(GameObject go)
	{
		UIButton[] buttons = go.GetComponents<UIButton>();
		for (int i = 0; i < buttons.Length; ++i)
		{
			if (!buttons[i].isEnabled)
			{
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// Turns the touch messages an object receives into calls of its delegates. Get adds one when the
/// object has none.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;

	void OnClick()
	{
		if (onClick != null && NGUIEvents.AcceptsTouch(gameObject))
		{
			onClick(gameObject);
		}
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null && NGUIEvents.AcceptsTouch(gameObject))
		{
			onPress(gameObject, isPressed);
		}
	}

	void OnDragStart()
	{
		if (onDragStart != null && NGUIEvents.AcceptsTouch(gameObject))
		{
			onDragStart(gameObject);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null && NGUIEvents.AcceptsTouch(gameObject))
		{
			onDrag(gameObject, delta);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener[] listeners = go.GetComponents<UIEventListener>();
		if (listeners.Length > 0)
		{
			return listeners[0];
		}
		return go.AddComponent<UIEventListener>();
	}
}

/// <summary>
/// A button: a tap runs its onClick delegates while it is enabled.
/// </summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mClickable = true;

	/// <summary>
	/// Whether the button takes taps; switching it off is what NGUI does by turning its collider off.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mClickable; }
		set { mClickable = value; }
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}

/// <summary>
/// A check box: a tap flips value; a change runs onChange with current set to this toggle. Toggles
/// of one group (group != 0) are radio buttons: one turning on first turns off the enabled others of
/// its group, and a tap on the one that is on leaves it on.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	// The enabled toggles, where a group finds its members.
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value)
			{
				return;
			}
			if (value && group != 0)
			{
				foreach (UIToggle other in list.ToArray())
				{
					if (other != this && other.group == group)
					{
						other.value = false;
					}
				}
			}
			mIsActive = value;
			UIToggle before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void OnClick()
	{
		if (enabled && NGUIEvents.AcceptsTouch(gameObject) && !(group != 0 && mIsActive))
		{
			value = !value;
		}
	}
}

/// <summary>
/// A drop-down list of strings: value is the chosen item; a change runs onChange with current set
/// to this list.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;
	bool mExecuting = false;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			if (mSelectedItem != null && !mExecuting)
			{
				mExecuting = true;
				UIPopupList before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = before;
					mExecuting = false;
				}
			}
		}
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}

	public void Clear()
	{
		items.Clear();
	}
}

/// <summary>
/// A text field: value is its text; isSelected is whether it has the keyboard focus.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput selection;

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				selection = this;
			}
			else if (selection == this)
			{
				selection = null;
			}
		}
	}
}

/// <summary>
/// A scroll bar: Set takes a value from 0 to 1, and with notify runs onChange.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 0f;

	public void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val)
		{
			return;
		}
		mValue = val;
		if (notify)
		{
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// Plays its clip when its object is tapped.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;

	void OnClick()
	{
		if (enabled && NGUIEvents.AcceptsTouch(gameObject))
		{
			NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
}
