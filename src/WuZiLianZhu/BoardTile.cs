/*
 * Board cell whose type says whether it is empty, occupied or invisible, changeable in place
 * through SetType.
 */
using UnityEngine;

namespace WuZiLianZhu
{
	public class BoardTile:TileBase
	{
		private BoardTileType _type;

		public BoardTile (int x, int y):base(x,y)
		{
			_type = BoardTileType.Empty;
		}

		/// <summary>
		/// Places the tile at (0,0).
		/// </summary>
		public BoardTile (BoardTileType type):base(0,0)
		{
			_type = type;
		}

		public BoardTile (int x, int y, BoardTileType type):base(x,y)
		{
			_type = type;
		}

		public BoardTile (BoardTile tile):base(tile.GetX(),tile.GetY())
		{
			_type = tile.GetType ();
		}

		public bool IsInvisible()
		{
			return _type == BoardTileType.Invisible;
		}

		public bool IsEmpty()
		{
			return _type == BoardTileType.Empty;
		}

		public bool IsOccupied()
		{
			return _type == BoardTileType.Occupied;
		}

		public BoardTileType GetType()
		{
			return _type;
		}

		public void SetType(BoardTileType type)
		{
			_type = type;
		}
	}
}
