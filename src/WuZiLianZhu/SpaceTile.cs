/*
 * Gateway or clapboard tile with a direction, plus a numeric pair id and a partner reference used
 * to link gateways two by two.
 */
using UnityEngine;

namespace WuZiLianZhu
{
    public class SpaceTile : TileBase
    {
		private SpaceTileType _type;
		private Direction _direction;

		private SpaceTile _gatewayPair;
		private int _gatewayPairId;

        public SpaceTile(int x, int y, SpaceTileType type, Direction dir, int pairId=0) : base(x, y)
        {
            _type = type;
            _direction = dir;

			_gatewayPairId = pairId;
        }

		/// <summary>
		/// Copies the pair id but not the partner reference, so copies must be linked again with
		/// SetGatWayPair.
		/// </summary>
		public SpaceTile(SpaceTile st)
		{
			_x = st.GetX ();
			_y = st.GetY ();
			_type = st.GetSpaceTileType ();
			_direction = st.GetDirection ();
			_gatewayPairId = st.GetGetwayPairId ();
		}

		/// <summary>
		/// Links both ends by pointing the partner back at this tile. The recursion stops on the
		/// second call, because the partner already points here.
		/// </summary>
		public void SetGatWayPair(SpaceTile tile)
		{
			_gatewayPair = tile;
			if (tile.GetewayPair () != this) {
				tile.SetGatWayPair (this);
			}
		}

		public SpaceTile GetewayPair()
		{
			return _gatewayPair;
		}

		public bool IsGateway()
		{
			return _type == SpaceTileType.Gateway;
		}

		public bool IsClapboard()
		{
			return _type == SpaceTileType.Clapboard;
		}

        public SpaceTileType GetSpaceTileType()
        {
            return _type;
        }

        public Direction GetDirection()
        {
            return _direction;
        }

		public int GetGetwayPairId()
		{
			return _gatewayPairId;
		}

		public void SetGetwayPairId(int id)
		{
			_gatewayPairId = id;
		}

    }
}
