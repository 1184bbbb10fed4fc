using UnityEngine;

namespace WuZiLianZhu
{
	/// <summary>
	/// Floor layer tile. The conveyor direction defaults to None for floors that are not conveyors.
	/// </summary>
	public class FloorTile:TileBase
	{
		private FloorTileType _type;
        private DirectionType _conveyorDir;

		public FloorTile (int x, int y, FloorTileType type, DirectionType conveyorDir = DirectionType.None):base(x,y)
		{
			_type = type;
            _conveyorDir = conveyorDir;
		}

		/// <summary>
		/// The copy carries the position, tile type and conveyor direction of the source tile.
		/// </summary>
		public FloorTile (FloorTile ft) 
		{
			_x = ft.GetX ();
			_y = ft.GetY ();
			_type = ft.GetTileType ();
            _conveyorDir = ft.GetConveyorDirection ();
		}

		public FloorTileType GetTileType()
		{
			return _type;
		}

        public DirectionType GetConveyorDirection()
        {
            return _conveyorDir;
        }
	}
}
