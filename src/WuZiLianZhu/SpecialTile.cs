/*
 * Non-ball tile whose kind decides which data matters: bombs carry a bomb type, windmills a wind
 * direction, and ink bottles and boxes carry hit points that BeAttacked lowers. Hit points start
 * at the ink bottle values unless the type-only constructor sets box values. The bomb type is
 * random when a bomb is made without one.
 */
using System;
using UnityEngine;

namespace WuZiLianZhu
{
    public class SpecialTile : TileBase
    {
		private SpecialTileType _type;
		private BombType _bombType;
        private DirectionType _windDirection;

        private const int MAX_INK_BOTTLE_BLOOD = 2;
        private const int MAX_SILVER_BOX_BLOOD = 1;
        private const int MAX_GOLDEN_BOX_BLOOD = 2;
        private const int MAX_DIAMOND_BOX_BLOOD = 3;

        /// <summary>
        /// 2 of 2 is what every constructor leaves, unless the type-only constructor picks box
        /// values.
        /// </summary>
        private int _crtBlood = MAX_INK_BOTTLE_BLOOD;
        private int _maxBlood = MAX_INK_BOTTLE_BLOOD;

		public SpecialTile (int x, int y):base(x,y)
		{
			_type = SpecialTileType.Bomb;
			setRandBomb ();
		}

		/// <summary>
		/// Copies kind and bomb type only; blood, max blood and wind direction keep their defaults.
		/// </summary>
		public SpecialTile (SpecialTile tile) {
			_x = tile.GetX ();
			_y = tile.GetY ();
			_type =  tile.GetSpecialType ();
			_bombType = tile.GetBombType ();
    	}

		public SpecialTile (int x, int y, SpecialTileType type):base(x,y)
		{
			_type = type;
            if (_type == SpecialTileType.Bomb)
            {
                setRandBomb();
            }
            else if (_type == SpecialTileType.InkBottle)
            {
                _crtBlood = MAX_INK_BOTTLE_BLOOD;
                _maxBlood = MAX_INK_BOTTLE_BLOOD;
            } else if (_type == SpecialTileType.DiamondBox)
            {
                _crtBlood = MAX_DIAMOND_BOX_BLOOD;
                _maxBlood = MAX_DIAMOND_BOX_BLOOD;
            }else if (_type == SpecialTileType.GoldenBox)
            {
                _crtBlood = MAX_GOLDEN_BOX_BLOOD;
                _maxBlood = MAX_GOLDEN_BOX_BLOOD;
            } else if (_type == SpecialTileType.SilverBox)
            {
                _crtBlood = MAX_SILVER_BOX_BLOOD;
                _maxBlood = MAX_SILVER_BOX_BLOOD;
            }
        }

        /// <summary>
        /// Blood stays at the 2 of 2 defaults here, whatever the type.
        /// </summary>
        public SpecialTile(int x, int y, SpecialTileType type, BombType bombType) : base(x, y) {
            _type = type;
            _bombType = bombType;
        }

        public SpecialTile(int x, int y, SpecialTileType type, DirectionType windDirection) : base(x, y) {
            _type = type;
            _windDirection = windDirection;
        }

		/// <summary>
		/// Converts a bomb ball into a bomb at the ball's cell, with the same bomb type.
		/// </summary>
		public SpecialTile (BallTile bombBall):base(bombBall.GetX(),bombBall.GetY())
		{
			_type = SpecialTileType.Bomb;
			_bombType = bombBall.GetBombType ();
		}

        public SpecialTileType GetSpecialType()
        {
            return _type;
        }

		/// <summary>
		/// Integer Range excludes the top, so the result runs from 1 up to the number of BombType
		/// names inclusive.
		/// </summary>
		private void setRandBomb()
		{
			int bombTypeCnt = Enum.GetNames (typeof(BombType)).Length;
			int type = UnityEngine.Random.Range (1, bombTypeCnt + 1);

			_bombType = (BombType)type;
		}

		/// <summary>
		/// Ignored for any tile that is not a bomb.
		/// </summary>
		public void SetBombType(BombType type)
		{
			if (_type == SpecialTileType.Bomb) {
				_bombType = type;
			}
		}

		public BombType GetBombType()
		{
			return _bombType;
		}

        public DirectionType GetWindDirection()
        {
            return _windDirection;
        }

		public bool IsBomb()
		{
			return _type == SpecialTileType.Bomb;
		}

        public bool IsInkBottle()
        {
			return _type == SpecialTileType.InkBottle;
        }

        public bool IsInk()
        {
            return _type == SpecialTileType.Ink;
        }

        public bool IsWindmill()
        {
            return _type == SpecialTileType.Windmill;
        }

        public bool IsSpaceBomb()
        {
            return _type == SpecialTileType.SpaceBomb;
        }
        
         public bool IsStickGrenade()
         {
            return _type == SpecialTileType.StickGrenade;
         }

        /// <summary>
        /// Floors at 0, so a diamond box with 3 hit points dies after three default hits.
        /// </summary>
        public void BeAttacked(int damage=1)
        {
            _crtBlood -= damage;
            if (_crtBlood < 0)
            {
                _crtBlood = 0;
            }
        }

        public bool IsDead()
        {
            return _crtBlood <= 0;
        }

        /// <summary>
        /// Same ratio as GetBloodPercent, but with a floor at 0.
        /// </summary>
        public float GetInkBottleBloodPercent()
        {
            float percent = (float)_crtBlood / (float)_maxBlood;
            if (percent < 0)
            {
                percent = 0;
            }
            return percent;
        }
         
        /// <summary>
        /// True for the diamond, silver and golden boxes only.
        /// </summary>
        public bool IsBox()
        {
            if(_type == SpecialTileType.DiamondBox || _type == SpecialTileType.SilverBox 
                || _type == SpecialTileType.GoldenBox )
            {
                return true;
            }

            return false;
        }

        public int GetBlood()
        {
            return _crtBlood;
        }

		public float GetBloodPercent()
		{
			return (float)_crtBlood / (float)_maxBlood;
		}

        public int GetMaxBlood()
        {
            return _maxBlood;
        }
    }
}
