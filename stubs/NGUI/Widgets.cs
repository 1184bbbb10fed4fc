// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UILabel, UISprite, UITexture), its
// panel, atlas, font, root and camera. Nothing is drawn: each widget holds the values the game gives
// it (text, sprite name, size, colour, depth, fill) so that they can be read back.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of widgets and panels: something with an alpha.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>
/// A rectangle on the UI with a colour, a depth, a size and a pivot.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		Left = 3,
		Center = 4,
		Right = 5,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// NGUI keeps a widget at least 2 pixels wide and high.
	/// </summary>
	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < minWidth ? minWidth : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < minHeight ? minHeight : value; }
	}

	/// <summary>
	/// Snaps the position to whole pixels and the scale to 1 (keeping its sign), as NGUI does.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.z = Mathf.Round(pos.z);
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;

		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}

/// <summary>
/// A widget drawn from an image: flip and fill amount.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1.0f;

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A sprite out of an atlas, named by spriteName.
/// </summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

/// <summary>
/// A widget showing a whole texture.
/// </summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}

	/// <summary>
	/// Takes the texture's size, then snaps like every widget.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			width = mTexture.width;
			height = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}

/// <summary>
/// A text widget. An empty or null text reads back as "".
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

/// <summary>
/// The panel that draws the widgets under it: depth, sorting, clipping offset and alpha.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] string mSortingLayerName;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public string sortingLayerName
	{
		get { return mSortingLayerName; }
		set { mSortingLayerName = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}

/// <summary>
/// An atlas of sprites: art that is not here, so only the object that carries it.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>
/// A bitmap font: art that is not here, so only the object that carries it.
/// </summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>
/// The root of a UI tree. Broadcast sends a message to every object under every enabled root.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	protected virtual void OnEnable()
	{
		list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	public static void Broadcast(string funcName)
	{
		UIRoot[] roots = list.ToArray();
		for (int i = 0; i < roots.Length; ++i)
		{
			UIRoot root = roots[i];
			if (root != null)
			{
				root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/// <summary>
/// The UI's event camera. lastWorldPosition is where the last touch hit, in world space; whoever
/// stands in for the touch sets it before sending the touch's messages.
/// </summary>
public class UICamera : MonoBehaviour
{
	public static Vector3 lastWorldPosition = Vector3.zero;
}
