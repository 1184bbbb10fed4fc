/*
 * Draws one cell of a selection path as up to four arms plus a centre piece, each a UISprite that
 * is switched on or off. Every SetPath overload first calls HidePath, then enables the arm
 * pointing toward each neighbour. The centre is added only when both ends are present, and
 * setPathColor then recolours all five sprites from the picked tile. GetRelation turns two tile
 * coordinates into the arm direction used by the tile-based overload.
 */
using UnityEngine;

namespace WuZiLianZhu
{
	public class TilePathPoint : MonoBehaviour {
		
		public UISprite spTopPathPoint;

		public UISprite spBottomPath;

		public UISprite spLeftPath;

		public UISprite spRightPath;

		public UISprite spCenterPath;
		#region pathPointColorName define
		string _pathRedName = "PathPoint_Red";
		
		string _pathBlueName = "PathPoint_Blue";
		
		string _pathGreenName = "PathPoint_Green";
		
		string _pathYellowName = "PathPoint_Yellow";
		
		string _pathMazarineName = "PathPoint_Mazarine";
		
		string _pathPinkName = "PathPoint_Pink";
		
		string _pathPurpleName = "PathPoint_Purple";
		
		string _pathOrangeName = "PathPoint_Orange";
		
		#endregion
		
		public void HidePath()
		{
			spTopPathPoint.gameObject.SetActive(false);
			spBottomPath.gameObject.SetActive(false);
			spLeftPath.gameObject.SetActive(false);
			spRightPath.gameObject.SetActive(false);
			spCenterPath.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// previousTile or nextTile may be null, for example at either end of the path; GetRelation
		/// then gives None, so only one arm is drawn and no centre. For example, previous (2,5),
		/// current (2,4) and next (3,4) give r1 Top and r2 Right, so both arms and the centre show.
		/// </summary>
		public void SetPath(TileBase previousTile, TileBase currentTile, TileBase nextTile, GameObject parent, TileBase pickSprite)
		{
			HidePath ();
			
			TileRelation r1 = GetRelation(currentTile, previousTile);
			
			TileRelation r2 = GetRelation(currentTile, nextTile);
			if (r1 != TileRelation.None)
			{
				activePathPoint(r1);
			}
			
			if (r2 != TileRelation.None)
			{
				activePathPoint(r2);
			}
			
			
			if (r1 != TileRelation.None && r2 != TileRelation.None)
			{
				activePathPoint(TileRelation.Center);
			}

			setPathColor (pickSprite);
		}
		
		/// <summary>
		/// Draws a single arm with no centre; Direction.None or any other unlisted value shows
		/// nothing, but the sprites are still recoloured.
		/// </summary>
		public void SetPath(Direction d, TileBase pickSprite)
		{
			HidePath();
			
			switch (d)
			{
			case Direction.ColDown:
				activePathPoint(TileRelation.Bottom);
				break;
			case Direction.ColUp:
				activePathPoint(TileRelation.Top);
				break;
			case Direction.RowLeft:
				activePathPoint(TileRelation.Left);
				break;
			case Direction.RowRight:
				activePathPoint(TileRelation.Right);
				break;
			}
			
			setPathColor (pickSprite);
		}

		public void SetPath(Direction dirFrom, Direction dirTo, TileBase pickSprite)
		{
			HidePath();
			
			switch (dirFrom)
			{
			case Direction.ColDown:
				activePathPoint(TileRelation.Bottom);
				break;
			case Direction.ColUp:
				activePathPoint(TileRelation.Top);
				break;
			case Direction.RowLeft:
				activePathPoint(TileRelation.Left);
				break;
			case Direction.RowRight:
				activePathPoint(TileRelation.Right);
				break;
			}

			switch (dirTo)
			{
			case Direction.ColDown:
				activePathPoint(TileRelation.Bottom);
				break;
			case Direction.ColUp:
				activePathPoint(TileRelation.Top);
				break;
			case Direction.RowLeft:
				activePathPoint(TileRelation.Left);
				break;
			case Direction.RowRight:
				activePathPoint(TileRelation.Right);
				break;
			}

			// The centre needs both directions to be something other than None; if dirFrom equals
			// dirTo, only one arm appears, but the centre still shows.
			if (dirTo != Direction.None && dirFrom != Direction.None)
			{
				activePathPoint(TileRelation.Center);
			}
			
			setPathColor (pickSprite);
		}

		/// <summary>
		/// Only turns sprites on, so clearing the arms left by an earlier call depends on HidePath
		/// running first.
		/// </summary>
		void activePathPoint(TileRelation relation)
		{
			if (relation == TileRelation.Top)
			{
				spTopPathPoint.gameObject.SetActive(true);
			}
			if (relation == TileRelation.Bottom)
			{
				spBottomPath.gameObject.SetActive(true);
			}
			if (relation == TileRelation.Left)
			{
				spLeftPath.gameObject.SetActive(true);
			}
			if (relation == TileRelation.Right)
			{
				spRightPath.gameObject.SetActive(true);
			}
			if (relation == TileRelation.Center)
			{
				spCenterPath.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// A rainbow ball and any non-ball tile both get the blue path, and a ball colour missing
		/// from this list keeps the previous sprite names. The sprite names do not follow the
		/// colour names: CadetBlue uses the orange sprite, RosyBrown the pink one and Salmon the
		/// purple one.
		/// </summary>
		void setPathColor(TileBase pickTile)
		{
			if (pickTile.GetType () == typeof(BallTile)) 
			{
				BallTile ball = (BallTile)pickTile;
				// GetType() here is BallTile's own parameterless method returning a BallType,
				// which hides object.GetType for this call.
				if( ball.GetType() == BallType.Rainbow)
				{
					setAllSpriteColor(_pathBlueName);
				}
				else if( ball.GetColor() == BallColor.Blue)
				{
					setAllSpriteColor(_pathBlueName);
				}
				else if ( ball.GetColor() == BallColor.CadetBlue)
				{
					setAllSpriteColor(_pathOrangeName);
				}
				else if ( ball.GetColor() == BallColor.Green)
				{
					setAllSpriteColor(_pathGreenName);
				}
				else if ( ball.GetColor() == BallColor.Red)
				{
					setAllSpriteColor(_pathRedName);
				}
				else if ( ball.GetColor() == BallColor.RosyBrown)
				{
					setAllSpriteColor(_pathPinkName);
				}
				else if ( ball.GetColor() == BallColor.Salmon)
				{
					setAllSpriteColor(_pathPurpleName);
				}
				else if ( ball.GetColor() == BallColor.Yellow)
				{
					setAllSpriteColor(_pathYellowName);
				}
			} 
			else 
			{
				setAllSpriteColor(_pathBlueName);
			}
		}

		void setAllSpriteColor(string spName)
		{
			spTopPathPoint.spriteName = spName;
			spBottomPath.spriteName = spName;
			spLeftPath.spriteName = spName;
			spRightPath.spriteName = spName;
			spCenterPath.spriteName = spName;
		}
		
		/// <summary>
		/// Reports which side of tileA tileB lies on. In the same column, B's y one greater gives
		/// Top and one less gives Bottom; in the same row, B's x one greater gives Right and one
		/// less gives Left. So A (3,4) with B (3,5) gives Top, and with B (4,4) gives Right. A null
		/// input returns None without logging, while identical, diagonal or distant tiles log both
		/// coordinate strings and return None.
		/// </summary>
		public static TileRelation GetRelation(TileBase tileA, TileBase tileB)
		{
			if (tileA == null || tileB == null)
			{
				return TileRelation.None;
			}
			
			if (tileA.GetX() == tileB.GetX())
			{
				if (tileA.GetY() == tileB.GetY() - 1)
				{
					return TileRelation.Top;
				}
				else if (tileA.GetY() == tileB.GetY() + 1)
				{
					return TileRelation.Bottom;
				}
			}
			else if (tileA.GetY() == tileB.GetY())
			{
				if (tileA.GetX() == tileB.GetX() - 1)
				{
					return TileRelation.Right;
				}
				else if (tileA.GetX() == tileB.GetX() + 1)
				{
					return TileRelation.Left;
				}
			}
			
			Debug.Log ("A: " + tileA.GetCoordString() + " B: " + tileB.GetCoordString());
			return TileRelation.None;
		}
	}
}
