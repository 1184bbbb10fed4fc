/*
 * Represents one ball on the board: its kind, colour, special flag and bomb type, plus a bit mask
 * of the ways it has been marked for removal and a list of strike directions. Clearing code marks
 * a ball through AddDestoryFlag and later asks which lines or effects claimed it. The copy
 * constructors carry kind, colour, special flag and bomb type, but they start with no flags and an
 * empty strike list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WuZiLianZhu
{
	public class BallTile:TileBase
	{

        /// <summary>
        /// Powers of two, so several reasons can be OR-ed into one int; for example, row plus bomb
        /// is 1 | 32 = 33.
        /// </summary>
        public enum ToDestoryFlag{
            none = 0,
            row = 1,
			col = 2,
			slash = 4,
			backslash = 8,
            area9 = 16,
			bomb = 32,
			samecolor = 64,
			morethan5 = 128,
		}

		private BallType _type;
		private BallColor _color;
		private bool _isSpecial;
		private bool _isRainbow;
		private BombType _bombType;
		private List<DirectionType> lstStrikeDir;

        private int _toDestoryFlag = 0;

		/// <summary>
		/// Picks an index below the number of BallColor names, not the stage's colour count.
		/// NextBallGenerator replaces it via SetColor for plain, special and bomb balls.
		/// </summary>
		public BallTile (int x, int y):base(x,y)
		{
			_type = BallType.FiveEliminate;
			SetRandomColor ();

			lstStrikeDir = new List<DirectionType>();
		}

		public BallTile (int x, int y, BallColor color):base(x,y)
		{
			_color = color;
			_type = BallType.FiveEliminate;
			lstStrikeDir = new List<DirectionType>();
		}

		public BallTile (int x, int y, BallType type, BallColor color, bool isSpecial, BombType bombType):base(x,y)
		{
			_type = type;
			_color = color;
			_isSpecial = isSpecial;
			_bombType = bombType;
			lstStrikeDir = new List<DirectionType>();
		}

		public BallTile (int x, int y, BallType type):base(x,y)
		{
			_type = type;
			SetRandomColor ();

			_bombType = BombType.Area9Eliminate;

			lstStrikeDir = new List<DirectionType>();
		}

		/// <summary>
		/// Uses TileBase's parameterless constructor and sets the coordinates directly.
		/// </summary>
		public BallTile (BallTile ball)
		{
			_x = ball.GetX ();
			_y = ball.GetY ();
			_type = ball.GetType ();
			_color = ball.GetColor ();
			_isSpecial = ball.GetIsSpecial ();
			_bombType = ball.GetBombType ();

			lstStrikeDir = new List<DirectionType>();
		}

		public BallTile (int x, int y, BallTile ball):base(x,y)
		{

			_type = ball.GetType ();
			_color = ball.GetColor ();
			_isSpecial = ball.GetIsSpecial ();
			_bombType = ball.GetBombType ();

			lstStrikeDir = new List<DirectionType>();
		}

		public BallType GetType()
		{
			return _type;
		}

		public void SetIsSpecial(bool flag)
		{
			_isSpecial = flag;
		}

		public bool GetIsSpecial()
		{
			return _isSpecial;
		}

		/// <summary>
		/// Even chance, from UnityEngine.Random.value compared with 0.5.
		/// </summary>
		public void setRandomSpecial()
		{
			float rand = UnityEngine.Random.value;

			if (rand < 0.5) {
				_isSpecial = true;
			} else {
				_isSpecial = false;
			}
		}

		public void SetRandomColor()
		{
			int colorEnumCount = Enum.GetNames (typeof(BallColor)).Length;
			SetRandomColor (colorEnumCount);
		}

		public void SetRandomColor(int colorCount)
		{
			int color = UnityEngine.Random.Range (0, colorCount);

			_color = (BallColor)color;
		}

		public void SetColor(BallColor c)
		{
			_color = c;
		}

		public BallColor GetColor()
		{
			return _color;
		}

		public BombType GetBombType()
		{
			return _bombType;
		}

		public void SetBallType(BallType type)
		{
			_type = type;
		}

		/// <summary>
		/// Turns the ball into a bomb ball as well as storing the type, so IsBombBall returns true
		/// afterwards.
		/// </summary>
		public void SetBallBomb(BombType type)
		{
      		_type = BallType.BombBall;
			_bombType = type;
		}

		public bool IsBombBall()
		{
			return _type == BallType.BombBall;
		}

		/// <summary>
		/// Integer Range excludes the upper bound, so the result is 1, 2, 3 or 4 whatever the
		/// number of BombType names.
		/// </summary>
		public static BombType GetRandomBombType()
		{
			int typeCnt = Enum.GetNames (typeof(BombType)).Length;
			BombType bombType = (BombType)UnityEngine.Random.Range(1, 5);

			return bombType;
		}

		public int AddDestoryFlag(ToDestoryFlag flag)
		{
			_toDestoryFlag = _toDestoryFlag | (int)flag;
			return _toDestoryFlag;
		}

		/// <summary>
		/// Counts only the four line flags; bomb, area9 and the other flags are ignored. A mask of
		/// 33 (row and bomb) gives one line and false, while 3 (row and col) gives true.
		/// </summary>
		public bool IsMoreThanOneLineDestory()
		{
			if (_toDestoryFlag == 0) {
				return false;
			}
            int cnt = 0;
			if (IsToDestoryByRow ()) {
				++cnt;
			}
			if (IsToDestoryByCol ()) {
				++cnt;
			}
			if (IsToDestoryBySlash ()) {
				++cnt;
			}
			if (IsToDestoryByBackSlash ()) {
				++cnt;
			}
			if (cnt >= 2) {
				return true;
			}
			return false;
		}

		public bool IsToDestoryByRow()
		{
			return (_toDestoryFlag & ((int)ToDestoryFlag.row)) > 0;
		}

		public bool IsToDestoryByCol()
		{
			return (_toDestoryFlag & ((int)ToDestoryFlag.col)) > 0;
		}

		public bool IsToDestoryBySlash()
		{
			return (_toDestoryFlag & ((int)ToDestoryFlag.slash)) > 0;
		}

		public bool IsToDestoryByBackSlash()
		{
			return (_toDestoryFlag & ((int)ToDestoryFlag.backslash)) > 0;
		}

		public bool IsToDestoryByBomb()
		{
			return (_toDestoryFlag & ((int)ToDestoryFlag.bomb)) > 0;
		}

		public bool IsToDestoryByMoreThan5()
        {
			return (_toDestoryFlag & ((int)ToDestoryFlag.morethan5)) > 0;
		}

		public bool IsRainbow()
		{
			return _type == BallType.Rainbow;
		}

		public void AddStrikeDirection(DirectionType direction)
		{
			lstStrikeDir.Add (direction);
		}

		/// <summary>
		/// Returns the list itself, so changes the caller makes show up on this ball.
		/// </summary>
		public List<DirectionType> GetStrikeList()
		{
			return lstStrikeDir;
		}
	}
}
