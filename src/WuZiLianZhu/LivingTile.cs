/*
 * Creature on the board, possibly several cells wide, with hit points set by its kind. It takes
 * damage until dead, can move while remembering its position before the last move, and can say
 * whether a cell falls inside its footprint.
 */
using UnityEngine;

namespace WuZiLianZhu {
    public class LivingTile : TileBase
    {
		private LivingTileType _type;
        private TileBase _originalPos;

        /// <summary>
        /// The default of 5 stays for any kind that initMaxBlood does not list.
        /// </summary>
        private int _blood = 5;
        private int _bloodMax = 5;
		// the bigguy size
		private int _sizeX = 1;
		private int _sizeY = 1;

		private const int WeakerCaterpillarMaxBlood = 1;
		private const int CaterpillarMaxBlood = 2;
		private const int StrongerCaterpillarMaxBlood = 3;
		private const int FlyBugMaxBlood = 1;
		private const int BigGuyMaxBlood = 5;

        public LivingTile(int x, int y, LivingTileType type, int sizeX=1, int sizeY=1) : base(x, y) {
            _type = type;
			_sizeX = sizeX;
			_sizeY = sizeY;

            initMaxBlood();
        }

		/// <summary>
		/// initMaxBlood must run before SetBlood. It resets current blood to the maximum, and
		/// SetBlood then clamps the copied value against that maximum.
		/// </summary>
		public LivingTile (LivingTile ct) 
		{
			_x = ct.GetX ();
			_y = ct.GetY ();
			_type = ct.GetLivingType ();
			_sizeX = ct.GetSizeX ();
			_sizeY = ct.GetSizeY ();

			initMaxBlood ();

			SetBlood (ct.GetBlood ());
		}

        /// <summary>
        /// Sets the maximum from the kind and fills current blood to it, overwriting any earlier
        /// value.
        /// </summary>
        private void initMaxBlood()
        {
            if (_type == LivingTileType.WeakerCaterpillar)
            {
                _bloodMax = WeakerCaterpillarMaxBlood;
            }
            else if (_type == LivingTileType.Caterpillar)
            {
                _bloodMax = CaterpillarMaxBlood;
            }
            else if (_type == LivingTileType.StrongerCaterpillar)
            {
                _bloodMax = StrongerCaterpillarMaxBlood;
            }
            else if (_type == LivingTileType.FlyBug)
            {
                _bloodMax = FlyBugMaxBlood;
            }
            else if (_type == LivingTileType.BigGuy)
            {
                _bloodMax = BigGuyMaxBlood;
            }

            _blood = _bloodMax;
        }

		public LivingTileType GetLivingType()
		{
			return _type;
		}

        /// <summary>
        /// Blood never goes below 0, so IsDead turns true once total damage reaches the remaining
        /// blood.
        /// </summary>
        public void BeAttacked(int damage=1)
        {
            _blood -= damage;
            if (_blood < 0)
			{
                _blood = 0;
			}
        }

        public bool IsDead()
        {
			return _blood <= 0;
        }

        public bool IsCaterpillar()
        {
            return (_type == LivingTileType.WeakerCaterpillar || _type == LivingTileType.Caterpillar || _type == LivingTileType.StrongerCaterpillar );
        }

        public bool IsFlyBug()
        {
            return _type == LivingTileType.FlyBug;
        }

        public bool IsBigGuy()
        {
            return _type == LivingTileType.BigGuy;
        }

        /// <summary>
        /// Saves the current position before taking the target's, so GetOriginalPos reflects only
        /// the last move.
        /// </summary>
        public void MoveTo(TileBase tb)
        {
            TileBase _originalPosTemp = new TileBase(_x, _y);
            _originalPos = _originalPosTemp;
			_x = tb.GetX ();
			_y = tb.GetY ();
		}

        /// <summary>
        /// Ratio of current to maximum blood; for example, 2 of 3 gives about 0.67.
        /// </summary>
        public float GetBloodPercent()
        {
			float percent = (float)_blood / (float)_bloodMax;
			if (percent < 0)
			{
                percent = 0;
			}
            return percent;
        }

        /// <summary>
        /// Before any move this returns a new tile at the current position. The copy constructor
        /// does not carry it.
        /// </summary>
        public TileBase GetOriginalPos()
        {
			if (_originalPos == null) {
				return new TileBase (_x, _y);
			}
            return _originalPos;
        }

        public void SetBlood(int blood)
        {
            _blood = Mathf.Clamp(blood, 0, _bloodMax);
        }
		 
		public int GetBlood()
		{
			return _blood;
		}

		public int GetMaxBlood()
		{
			return _bloodMax;
		}

		public int GetSizeX()
		{
			return _sizeX;
		}

		public int GetSizeY()
		{
			return _sizeY;
		}

		/// <summary>
		/// The footprint spans _sizeX columns from _x and _sizeY rows from _y. A 2x2 creature at
		/// (2,3) covers x 2–3 and y 3–4, so (3,4) is inside and (4,3) is not.
		/// </summary>
		public bool IsInCoord(TileBase tb)
		{
			for (int i = _x; i < (_x + _sizeX); ++i) {
				for (int j = _y; j < (_y + _sizeY); ++j) {
					if (tb.GetX () == i && tb.GetY () == j) {
						return true;
					}
				}
			}

			return false;
		}

    }
}
