// Stand-in for NGUI's layout components: UIGrid, UIScrollView, UIDragScrollView, UIWrapContent and
// UICenterOnChild. They place the child objects as NGUI does (local positions), without drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays its active children out in cells, row by row, maxPerLine to a row (0: one row), from the
/// top left.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	protected virtual void Start()
	{
		Reposition();
	}

	List<Transform> getChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child == null)
			{
				continue;
			}
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}

	public virtual void Reposition()
	{
		int x = 0;
		int y = 0;
		List<Transform> list = getChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>
/// A clipped area whose content is moved by drags. Moving the content moves this object and shifts
/// its panel's clip offset the other way, as NGUI does; the wrap contents under it are refreshed.
/// The scenes that would choose the axis are not here, so a scroll view moves freely unless the
/// game sets movement.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Unrestricted;
	public float scrollWheelFactor = 0.25f;
	public OnDragNotification onDragStarted;

	Vector3 mStartPos;
	Vector2 mStartClipOffset;
	bool mDragStarted = false;

	protected virtual void Awake()
	{
		mStartPos = transform.localPosition;
		UIPanel panel = getPanel();
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	UIPanel getPanel()
	{
		UIPanel[] panels = GetComponents<UIPanel>();
		return panels.Length > 0 ? panels[0] : null;
	}

	Vector3 restrict(Vector3 v)
	{
		if (movement == Movement.Horizontal)
		{
			v.y = 0f;
		}
		else if (movement == Movement.Vertical)
		{
			v.x = 0f;
		}
		v.z = 0f;
		return v;
	}

	/// <summary>
	/// Moves the content by the given local offset.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = getPanel();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
		refreshWrapContents();
	}

	void refreshWrapContents()
	{
		UIWrapContent[] wraps = GetComponentsInChildren<UIWrapContent>();
		for (int i = 0; i < wraps.Length; ++i)
		{
			wraps[i].WrapContent();
		}
	}

	/// <summary>
	/// Puts the content back at its start (the top of the list).
	/// </summary>
	public void ResetPosition()
	{
		UIPanel panel = getPanel();
		transform.localPosition = mStartPos;
		if (panel != null)
		{
			panel.clipOffset = mStartClipOffset;
		}
		refreshWrapContents();
	}

	/// <summary>
	/// Fits the content to the scroll bars. No scroll bar is linked to a scroll view here (the
	/// scenes that link them are not here), so the content stays where it is.
	/// </summary>
	public void UpdatePosition()
	{
	}

	/// <summary>
	/// Fits the scroll bars to the content. No scroll bar is linked to a scroll view here.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}

	/// <summary>
	/// A mouse wheel step: moves the content along x for a horizontal view, else along y.
	/// </summary>
	public void Scroll(float delta)
	{
		if (enabled && gameObject.activeInHierarchy && scrollWheelFactor != 0f)
		{
			float step = delta * scrollWheelFactor;
			MoveRelative(movement == Movement.Horizontal ? new Vector3(step, 0f, 0f) : new Vector3(0f, step, 0f));
		}
	}

	/// <summary>
	/// A press on the content (from UIDragScrollView). The release after a drag lets a
	/// UICenterOnChild in the content centre the child nearest the middle, as NGUI does.
	/// </summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mDragStarted = false;
		}
		else if (mDragStarted)
		{
			UICenterOnChild[] centers = GetComponentsInChildren<UICenterOnChild>();
			if (centers.Length > 0)
			{
				centers[0].Recenter();
			}
		}
	}

	/// <summary>
	/// A drag on the content (from UIDragScrollView): the first one after a press says so through
	/// onDragStarted; each moves the content along the axis.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null)
			{
				onDragStarted();
			}
		}
		MoveRelative(restrict(new Vector3(delta.x, delta.y, 0f)));
	}
}

/// <summary>
/// Hands the presses and drags on its object to the scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		// None set (in a prefab, the engine's blank placeholder stands where NGUI keeps none): the one above.
		if (scrollView == null || scrollView.gameObject.blank)
		{
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled && gameObject.activeInHierarchy)
		{
			scrollView.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled && gameObject.activeInHierarchy)
		{
			scrollView.Drag(delta);
		}
	}
}

/// <summary>
/// Reuses a few child items for a long list. The children are stacked itemSize apart along the
/// scroll view's axis (across for a horizontal view, else down, so that their real indices run 0,
/// -1, -2, ...); each
/// child whose real index lies in minIndex..maxIndex (any, when they are equal) is shown and handed
/// to onInitializeItem(child, childIndex, realIndex), the others are hidden.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	bool mStarted = false;
	List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		mStarted = true;
		SortBasedOnScrollMovement();
		WrapContent();
	}

	bool isHorizontal()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		return sv != null && sv.movement == UIScrollView.Movement.Horizontal;
	}

	/// <summary>
	/// Takes the children in their order along the axis and stacks them from the start.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		bool horizontal = isHorizontal();
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null)
			{
				children.Add(t);
			}
		}
		if (horizontal)
		{
			children = children.OrderBy(t => t.localPosition.x).ToList();
		}
		else
		{
			children = children.OrderByDescending(t => t.localPosition.y).ToList();
		}
		mChildren = children;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			mChildren[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
	}

	/// <summary>
	/// Hands each child in range to onInitializeItem and hides the others.
	/// </summary>
	public void WrapContent()
	{
		if (!mStarted || !enabled)
		{
			return;
		}
		bool horizontal = isHorizontal();
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null)
			{
				continue;
			}
			int realIndex = horizontal ? Mathf.RoundToInt(t.localPosition.x / itemSize) : Mathf.RoundToInt(t.localPosition.y / itemSize);
			bool inRange = minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex);
			if (inRange)
			{
				if (cullContent && !t.gameObject.activeSelf)
				{
					t.gameObject.SetActive(true);
				}
				if (onInitializeItem != null)
				{
					onInitializeItem(t.gameObject, i, realIndex);
				}
			}
			else if (cullContent)
			{
				t.gameObject.SetActive(false);
			}
		}
	}
}

/// <summary>
/// Centers the scroll view above it on a child: CenterOn moves the content so that the child sits
/// at the panel's center, then calls onCenter with it; a released drag centres the nearest child.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	/// <summary>
	/// Centres the active child nearest the panel's centre (after a drag is released).
	/// </summary>
	internal void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null)
		{
			return;
		}
		UIPanel[] panels = sv.GetComponents<UIPanel>();
		Vector2 center = panels.Length > 0 ? panels[0].clipOffset : Vector2.zero;
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector3 local = sv.transform.InverseTransformPoint(child.position);
			float distance = Vector2.Distance(new Vector2(local.x, local.y), center);
			if (distance < best)
			{
				best = distance;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null && target != null)
		{
			Vector3 local = sv.transform.InverseTransformPoint(target.position);
			UIPanel[] panels = sv.GetComponents<UIPanel>();
			Vector2 center = panels.Length > 0 ? panels[0].clipOffset : Vector2.zero;
			Vector3 offset = new Vector3(local.x - center.x, local.y - center.y, 0f);
			if (sv.movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0f;
			}
			else if (sv.movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0f;
			}
			sv.MoveRelative(-offset);
		}
		mCenteredObject = target != null ? target.gameObject : null;
		if (onCenter != null)
		{
			onCenter(mCenteredObject);
		}
	}
}
