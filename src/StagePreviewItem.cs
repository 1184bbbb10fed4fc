/*
 * Builds non-interactive sprite previews of a stage. InitGoal fills one goal slot with a count
 * label and a single scaled-down icon. InitTileSprite places a copy of a board tile under a parent
 * that the caller supplies. Both paths take prefabs from the shared WZLZSpriteFactory prefab
 * manager, instantiate them with NGUITools.AddChild, and then hand the tile model to the sprite
 * component. Goal icons sit at this object's local origin and are shrunk with SetScale(0.7f);
 * board tiles are laid out on a grid by GetPosByTile and then shrunk by setting their transform
 * scale to 0.729.
 */
using UnityEngine;

public class StagePreviewItem : MonoBehaviour {

	public UILabel goNumber;

	public GameObject bg;

	/// <summary>
	/// Holds the latest goal icon created by the createSpriteBall and createSprit* helpers;
	/// InitTileSprite uses a local of the same name and leaves this field alone.
	/// </summary>
	GameObject goSprite;

	/// <summary>
	/// Goal icons are always placed at this item's local origin, unlike board tiles, which are
	/// positioned by GetPosByTile.
	/// </summary>
	Vector3 goSpritePos = new Vector3(0.0f,0.0f,0.0f);

	/// <summary>
	/// Shows the count label and background first, then picks an icon from the goal type; a type
	/// that matches no branch leaves the label and background visible with no icon.
	/// </summary>
	public void InitGoal(WuZiLianZhu.WZLZStageClearGoal goal)
	{
		goNumber.gameObject.SetActive(true);
		bg.SetActive(true);
		// A goal value of 12 displays as "x12".
		goNumber.text = "x" + goal.value;
		// goal.type is cast to the clear-mode enum here, so every comparison below matches against
		// that enum's values.
		WuZiLianZhu.WZLZClearModeType goalType = (WuZiLianZhu.WZLZClearModeType)goal.type;
		// Each Lv5 goal shows a plain ball of the mapped colour, and the matching Special goal
		// further down uses the same colour with the special flag set to true.
		if (goalType == WuZiLianZhu.WZLZClearModeType.ElementALv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Red, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementBLv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Blue, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementCLv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Green, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementDLv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Yellow, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementELv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.CadetBlue, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementFLv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Salmon, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementGLv5)
		{
			createSpriteBall(WuZiLianZhu.BallColor.RosyBrown, false);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementASpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Red, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementBSpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Blue, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementCSpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Green, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementDSpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Yellow, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementESpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.CadetBlue, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementFSpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.Salmon, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementGSpecial)
		{
			createSpriteBall(WuZiLianZhu.BallColor.RosyBrown, true);
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.Jelly)
		{
			createSpritJelly();
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.ElementAny)
		{
			createSpritAnyBall();
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.Stone)
		{
			createSpritStone();
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.Caterpillar)
		{
			// Caterpillar and FlyBug goals build a throwaway LivingTile at (0, 0) only so that the
			// living sprite has a model to render.
			createSpriteLivingTile(new WuZiLianZhu.LivingTile(0, 0, WuZiLianZhu.LivingTileType.Caterpillar, 1 ,1));
		}
		else if (goalType == WuZiLianZhu.WZLZClearModeType.FlyBug)
		{
			createSpriteLivingTile(new WuZiLianZhu.LivingTile(0, 0, WuZiLianZhu.LivingTileType.FlyBug, 1, 1));
		}
	}

	/// <summary>
	/// Dispatches on the exact runtime type (GetType() == typeof), so an instance of a subclass of
	/// any listed tile type matches no branch and produces no sprite.
	/// </summary>
	public void InitTileSprite(WuZiLianZhu.TileBase tile,GameObject parent)
	{
		// This local shadows the goSprite field, so board previews never overwrite the goal icon
		// reference.
		GameObject goSprite = null;
		if (tile.GetType () == typeof(WuZiLianZhu.BoardTile)) 
		{
			goSprite = createBoardTile ((WuZiLianZhu.BoardTile)tile, parent);
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.BallTile))
		{
			goSprite = createBallSprite((WuZiLianZhu.BallTile)tile,parent);
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.JellyTile))
		{
			createJellyTile((WuZiLianZhu.JellyTile)tile,parent);
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.SpecialTile))
		{
			WuZiLianZhu.SpecialTile st = (WuZiLianZhu.SpecialTile)tile;
			// The Is* checks run in this order and the first true one wins; a special tile that
			// matches none of them leaves goSprite null, so nothing is created or scaled.
			if(st.IsBomb())
			{
				goSprite = createBomb(st,parent);
			}
			else if(st.IsSpaceBomb())
			{
				goSprite = createSpaceBomb(st,parent);
			}
			else if(st.IsStickGrenade())
			{
				goSprite = createStickGrenade(st,parent);
			}
			else if(st.IsInkBottle())
			{
				goSprite = createInkBottle(st,parent);
			}
			else if(st.IsInk())
			{
				goSprite = createInk(st,parent);
			}
			else if(st.IsWindmill())
			{
				goSprite = createWindmill(st,parent);
			}
			else if(st.IsBox())
			{
				goSprite = createBox(st,parent);
			}
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.WallTile))
		{
			goSprite = createWalllSprite((WuZiLianZhu.WallTile)tile,parent);
		}	
		else if(tile.GetType() == typeof(WuZiLianZhu.FloorTile))
		{
			goSprite = createConveyor((WuZiLianZhu.FloorTile)tile,parent);
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.CoveredTile))
		{
			goSprite = createCoverdTile((WuZiLianZhu.CoveredTile)tile,parent);
		}
		else if(tile.GetType() == typeof(WuZiLianZhu.LivingTile))
		{
			goSprite = createlivingTile((WuZiLianZhu.LivingTile)tile,parent);
		}
		// goSprite is null when no branch stored a sprite; the 0.729 scale shrinks only x and y
		// and keeps z at 1.
		if(goSprite != null)
		{
			goSprite.transform.localScale = new Vector3(0.729f,0.729f,1f);
		}
	}

	/// <summary>
	/// Builds a standalone BallTile at (0, 0) purely as display data, then instantiates the ball
	/// prefab under this item and binds that model to it.
	/// </summary>
	void createSpriteBall(WuZiLianZhu.BallColor color, bool isSpecial)
	{
		WuZiLianZhu.BallTile ball = new WuZiLianZhu.BallTile (0, 0, color);
		ball.SetIsSpecial (isSpecial);
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
		goSprite = NGUITools.AddChild(gameObject, go);
		goSprite.transform.localPosition = goSpritePos;
		WuZiLianZhu.SpriteBall sp = goSprite.GetComponent<WuZiLianZhu.SpriteBall>();
		sp.SetBall (ball);
		sp.SetScale(0.7f);
	}

	/// <summary>
	/// The jelly icon gets a second layer: sp.goSprite is cloned under sp.goScale and turned into a
	/// half-transparent overlay.
	/// </summary>
	void createSpritJelly()
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabJellyTile;
		goSprite = NGUITools.AddChild(gameObject, go);
		goSprite.transform.localPosition = goSpritePos;

		WuZiLianZhu.SpriteJellyTile sp = goSprite.GetComponent<WuZiLianZhu.SpriteJellyTile>();

		UISprite sprite = sp.goSprite.GetComponent<UISprite> ();
		// The base sprite is made fully opaque before it is cloned, so the clone also starts at
		// alpha 1 until it is set to 0.5 below.
		sprite.alpha = 1f;

		// Cloning sp.goSprite gives the overlay the same UISprite setup, which is then pointed at
		// a different sprite name and size.
		GameObject goMask = NGUITools.AddChild(sp.goScale, sp.goSprite);
		UISprite spriteMask = goMask.GetComponent<UISprite> ();
		spriteMask.spriteName = "SquareLightAlpha";
		spriteMask.width = 55;
		spriteMask.height = 55;
		// NGUI draws widgets with higher depth on top, so depth 100 keeps the overlay above
		// widgets that have lower depth values.
		spriteMask.depth = 100;
		spriteMask.alpha = 0.5f;
		sp.SetScale(0.7f);
	}

	/// <summary>
	/// Stone goals reuse the wall prefab; no wall data is passed to it, and only its scale is set.
	/// </summary>
	void createSpritStone()
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabWall;
		goSprite = NGUITools.AddChild(gameObject, go);
		goSprite.transform.localPosition = goSpritePos;

		WuZiLianZhu.SpriteWall spriteWall = goSprite.GetComponent<WuZiLianZhu.SpriteWall>();
		spriteWall.SetScale(0.7f);
	}

	void createSpriteLivingTile(WuZiLianZhu.LivingTile lt)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabLivingTile;
		goSprite = NGUITools.AddChild(gameObject, go);
		goSprite.transform.localPosition = goSpritePos;

		WuZiLianZhu.SpriteLiving sp = goSprite.GetComponent<WuZiLianZhu.SpriteLiving>();
		sp.SetLivingTile(lt);
		sp.SetScale(0.7f);
	}

	/// <summary>
	/// The any-ball prefab gets no tile model; only its scale is set.
	/// </summary>
	void createSpritAnyBall()
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabAnyBall;
		goSprite = NGUITools.AddChild(gameObject, go);
		goSprite.transform.localPosition = goSpritePos;

		WuZiLianZhu.SpriteTile SpriteTile = goSprite.GetComponent<WuZiLianZhu.SpriteTile>();
		SpriteTile.SetScale(0.7f);
	}

	/// <summary>
	/// Each board-tile helper follows the same steps: instantiate the prefab under parent, place it
	/// with GetPosByTile, bind the tile model, and for most types call SetIsClickable(false) so the
	/// preview does not respond to clicks.
	/// </summary>
	GameObject createBoardTile(WuZiLianZhu.BoardTile tile, GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabSpriteTile;
		GameObject spriteTile = NGUITools.AddChild(parent, go);
		spriteTile.transform.localPosition = GetPosByTile(tile);
		WuZiLianZhu.SpriteTile sp = spriteTile.GetComponent<WuZiLianZhu.SpriteTile>();
		sp.SetTile(tile);
		sp.SetIsClickable (false);
		return spriteTile;
	}


	GameObject createBallSprite(WuZiLianZhu.BallTile ball,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
		GameObject spriteBall = NGUITools.AddChild(parent, go);
		spriteBall.transform.localPosition = GetPosByTile(ball);
		WuZiLianZhu.SpriteBall sp = spriteBall.GetComponent<WuZiLianZhu.SpriteBall>();
		sp.SetBall (ball);
		sp.SetIsClickable (false);
		return spriteBall;
	}


	GameObject createWalllSprite(WuZiLianZhu.WallTile tile,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabWall;
		GameObject wall = NGUITools.AddChild(parent, go);
		wall.transform.localPosition = GetPosByTile(tile);
		WuZiLianZhu.SpriteWall sp = wall.GetComponent<WuZiLianZhu.SpriteWall>();
		sp.SetWallView(tile,tile);
		sp.SetIsClickable (false);
		return wall;
	}

	GameObject createJellyTile(WuZiLianZhu.JellyTile tile,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabJellyTile;
		GameObject jt = NGUITools.AddChild(parent, go);
		jt.transform.localPosition = GetPosByTile(tile);
		WuZiLianZhu.SpriteJellyTile sp = jt.GetComponent<WuZiLianZhu.SpriteJellyTile>();
		sp.SetJelly(tile,tile.GetJellylevel());
		sp.SetIsClickable (false);
		return jt;
	}

	
	GameObject createBomb(WuZiLianZhu.SpecialTile bombTile,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabBomb;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(bombTile);
		SpriteBomb sp = bomb.GetComponent<SpriteBomb>();
		sp.SetBomb(bombTile);
		sp.SetIsClickable (false);
		return bomb;
	}


	GameObject createSpaceBomb(WuZiLianZhu.SpecialTile spaceBomb,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabSpaceBomb;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(spaceBomb);
		SpriteSpaceBomb sp = bomb.GetComponent<SpriteSpaceBomb>();
		sp.setSpaceBomb(spaceBomb);
		sp.SetIsClickable (false);
		return bomb;
	}


	GameObject createStickGrenade(WuZiLianZhu.SpecialTile stickGrenade,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenade;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(stickGrenade);
		SpriteStickGrenade sp = bomb.GetComponent<SpriteStickGrenade>();
		sp.SetStickGrenade(stickGrenade);
		sp.SetIsClickable (false);
		return bomb;
	}


	GameObject createInkBottle(WuZiLianZhu.SpecialTile inkBottle,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabInkBottle;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(inkBottle);
		SpriteInkBottle sp = bomb.GetComponent<SpriteInkBottle>();
		sp.SetInkBottle(inkBottle);
		sp.SetIsClickable (false);
		return bomb;
	}


	GameObject createBox(WuZiLianZhu.SpecialTile box,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabSpecialTileBox;
		GameObject boxO = NGUITools.AddChild(parent, go);
		boxO.transform.localPosition = GetPosByTile(box);
		SpriteBox sp = boxO.GetComponent<SpriteBox>();
		sp.SetBoxTile(box);
		sp.SetIsClickable (false);
		return boxO;
	}


	GameObject createInk(WuZiLianZhu.SpecialTile ink,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabInk;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(ink);
		SpriteInk sp = bomb.GetComponent<SpriteInk>();
		sp.SetInk(ink);
		sp.SetIsClickable (false);
		return bomb;
	}


	/// <summary>
	/// Unlike the other special-tile helpers, this one does not call SetIsClickable(false); the
	/// living and conveyor helpers below skip it as well.
	/// </summary>
	GameObject createWindmill(WuZiLianZhu.SpecialTile windmill,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabWindmill;
		GameObject bomb = NGUITools.AddChild(parent, go);
		bomb.transform.localPosition = GetPosByTile(windmill);
		SpriteWindmill sp = bomb.GetComponent<SpriteWindmill>();
		sp.SetWindmill(windmill);
		return bomb;
	}

	/// <summary>
	/// Covered tiles keep the grid x and y but use z -20 instead of GetPosByTile's -10, so they sit
	/// at a different z from the other tiles.
	/// </summary>
	GameObject createCoverdTile(WuZiLianZhu.CoveredTile ct,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabCoveredTile;
		GameObject cv = NGUITools.AddChild(parent, go);
		Vector3 po = GetPosByTile(ct);
		cv.transform.localPosition = new Vector3(po.x, po.y, -20f);
		WuZiLianZhu.SpriteCoveredTile sp = cv.GetComponent<WuZiLianZhu.SpriteCoveredTile>();
		sp.SetCoveredTile(ct);
		sp.SetIsClickable (false);
		return cv;
	}

	GameObject createlivingTile(WuZiLianZhu.LivingTile lt,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabLivingTile;
		GameObject l = NGUITools.AddChild(parent, go);
		l.transform.localPosition = GetPosByTile(lt);
		WuZiLianZhu.SpriteLiving sp = l.GetComponent<WuZiLianZhu.SpriteLiving>();
		sp.SetLivingTile(lt);
		return l;
	}

	GameObject createConveyor(WuZiLianZhu.FloorTile conveyor,GameObject parent)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().prefabConveyorTile;
		GameObject l = NGUITools.AddChild(parent, go);
		l.transform.localPosition = GetPosByTile(conveyor);
		SpriteConveyorTile sp = l.GetComponent<SpriteConveyorTile>();
		sp.SetConveyor(conveyor);
		return l;
	}

	/// <summary>
	/// Maps grid coordinates to a local position from origin (-345, -382), with an 86-unit step on
	/// both axes and z fixed at -10. For a tile at (2, 3), x = -345 + 86*2 = -173 and y = -382 +
	/// 86*3 = -124, so larger y indices sit higher.
	/// </summary>
	public Vector3 GetPosByTile(WuZiLianZhu.TileBase tile)
	{
		Vector2 startPos = new Vector2(-345f,-382f);
		float tileWidth = 86f;
		Vector3 pos = new Vector3(startPos.x + (tileWidth * tile.GetX()),(startPos.y + (tileWidth * tile.GetY())),-10f);
		
		return pos;
	}
}
