/*
 * Covering tile that can move and remembers where it stood before its latest move.
 */
using UnityEngine;

namespace WuZiLianZhu {
    public class CoveredTile : TileBase
    {
		private CoveredTileType _type;
        private TileBase _originalCloudPos;

		public CoveredTile (int x, int y, CoveredTileType type):base(x,y)
		{
			_type = type;
		}

		public CoveredTile (CoveredTile ct) 
		{
			_x = ct.GetX ();
			_y = ct.GetY ();
			_type = ct.GetTileType ();
		}

		public CoveredTileType GetTileType()
		{
			return _type;
		}

		/// <summary>
		/// Saves the current position before taking the target's, so only the position before the
		/// last move is kept.
		/// </summary>
		public void MoveTo(TileBase tb)
		{
            TileBase _originalCloudPosTemp = new TileBase(_x, _y);
            _originalCloudPos = _originalCloudPosTemp;
			_x = tb.GetX ();
			_y = tb.GetY ();
		}

        /// <summary>
        /// Before any move this returns a new tile at the current position. The copy constructor
        /// does not carry the saved position.
        /// </summary>
        public TileBase GetOriginaCloudlPos()
        {
			if (_originalCloudPos == null) {
				return new TileBase (_x, _y);
			}
            return _originalCloudPos;
        }
	}
}
