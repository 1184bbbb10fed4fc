/*
 * Holds a tile's grid position and lets callers read it, format it as text, compare it with
 * another tile, test whether it neighbours another tile, and copy another tile's position.
 */
using System;
using UnityEngine;

namespace WuZiLianZhu
{
	public class TileBase  {
		
		//瓦片坐标
		//左下角坐标为[0,0]，往上Y+，往右X+
		protected int _x;
		protected int _y;


		public TileBase()
		{
			_x = 0;
			_y = 0;
		}


		public TileBase(int x,int y)
		{
			_x = x;
			_y = y;
		}

		//获取坐标字符串
		public string GetCoordString()
		{
			// For example, x=2, y=5 gives "[2,5]".
			return "[" + _x + "," + _y + "]";
		}


		//获取X
		public int GetX()
		{
			return _x;
		}


		//获取Y
		public int GetY()
		{
			return _y;
		}

		//比较坐标
		public bool IsCoordEqualTo(TileBase tb)
		{
			return (_x == tb.GetX() && _y == tb.GetY() );
		}

		//是否在位置为tile的周围范围内
		public bool IsInArea9(TileBase tile)
		{
			// This counts diagonal neighbours and the same cell as well: from (3,3), (4,2) differs
			// by 1 and 1 and so is true, while (5,3) differs by 2 in X and is false.
			if(Math.Abs(tile.GetX() - _x) <= 1 && Math.Abs(tile.GetY() - _y) <= 1 )
			{
				return true;
			}
			return false;
		}

		//设置位置
		public void SetPos(TileBase tile)
		{
			this._x = tile.GetX();
			this._y = tile.GetY();
		}

	}
}
