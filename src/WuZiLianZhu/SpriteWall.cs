/*
 * Shows a rock wall tile and a shield overlay, and steps the view down when the wall is hit.
 * SetWallView copies the type, equip and level from a WallTile model and chooses the sprite and
 * scale from type and level. AttackWallForView changes only the view: it removes the shield first,
 * otherwise it lowers the cached level by one and either hides the sprite or redraws at the lower
 * level. SetWallTile rebinds the model and type without touching the sprite, equip or level.
 */
using UnityEngine;

namespace WuZiLianZhu
{
    public class SpriteWall : SpriteTile
    {
        public GameObject goSpriteShield = null;


        private WallTileLevel _level;
        private WallEquipType _equip;
        private WallTileType _type;

        public void SetWallView(TileBase tile, WallTile wall)
        {
            _currentTile = tile;
            _type = wall.GetWallType();
            // Both branches store the equip; only the shield overlay's visibility differs.
            if (wall.GetWallEquip() == WallEquipType.Shield)
            {
                goSpriteShield.SetActive(true);
                _equip = wall.GetWallEquip();
            }
            else 
            {
                goSpriteShield.SetActive(false);
                _equip = wall.GetWallEquip();
            }
            
            UISprite sp = goSprite.GetComponent("UISprite") as UISprite;
            // Hight walls use Rock_Hight3 at 0.92 for Single, Rock_Hight2 at 0.95 for Double and
            // Rock_Hight1 at 1.0 otherwise. Medium walls use Rock_Hight3 for Single and
            // Rock_Hight2 otherwise. Normal walls always use Rock_Hight3. Any other type leaves
            // the sprite and scale as they were.
            if (wall.GetWallType() == WallTileType.Hight)
            {
                if (wall.GetWallLevel() == WallTileLevel.Single)
                {
                    sp.spriteName = "Rock_Hight3";
					goScale.transform.localScale = new Vector3(0.92f,0.92f,0.92f);
                }
                else if (wall.GetWallLevel() == WallTileLevel.Double)
                {
                    sp.spriteName = "Rock_Hight2";
					goScale.transform.localScale = new Vector3(0.95f,0.95f,0.95f);
                }
                else
                {
                    sp.spriteName = "Rock_Hight1";
					goScale.transform.localScale = new Vector3(1f,1f,1f);
                }
            }
            else if (wall.GetWallType() == WallTileType.Medium)
            {
                if (wall.GetWallLevel() == WallTileLevel.Single)
                {
                    sp.spriteName = "Rock_Hight3";
					goScale.transform.localScale = new Vector3(0.92f,0.92f,0.92f);
                }
                else
                {
                    sp.spriteName = "Rock_Hight2";
					goScale.transform.localScale = new Vector3(0.95f,0.95f,0.95f);
                }
            }
            else if (wall.GetWallType() == WallTileType.Normal)
            {
                sp.spriteName = "Rock_Hight3";
				goScale.transform.localScale = new Vector3(0.92f,0.92f,0.92f);
            }

            // The level is stored whatever the type, and AttackWallForView decrements from this
            // cached value.
            _level = wall.GetWallLevel();
        }

        public void SetWallTile(WallTile wall)
        {
			_currentTile = wall;
			_type = wall.GetWallType();
        }
        
        /// <summary>
        /// Attack this wall for view.
        /// 设置墙对应的的防护盾，
        /// 将墙的级别降低
        /// </summary>
        public void AttackWallForView()
        {
            // A hit only removes the shield; the level stays the same until a later hit.
            if (GetWallEquip() == WallEquipType.Shield)
            {
                goSpriteShield.SetActive(false);
                _equip = WallEquipType.Empty;
            }
            else
            {
                // Uses the enum's numeric value minus one. At 0 or below the sprite is hidden
                // while _level keeps its old value.
                int level = (int)_level - 1;
                if (level <= 0)
                {
                    goSprite.SetActive(false);
                }
                else
                {
                    // The temporary wall at (0, 0) only carries the type, equip and new level.
                    // SetWallView takes the bound tile from _currentTile, so these coordinates are
                    // not used.
                    WallTile temp = new WallTile(0, 0, _type, _equip);
                    temp.SetWallLevel((WallTileLevel)level);
                    SetWallView(_currentTile, temp);
                }
            }
        }

        /// <summary>
        /// Gets the level of the wall.
        /// </summary>
        /// <returns>The wall level.</returns>
        public WallTileLevel GetWallLevel()
        {
            return _level;
        }

        /// <summary>
        /// Gets the wall equip.
        /// </summary>
        /// <returns>The wall equip.</returns>
        public WallEquipType GetWallEquip()
        {
            return _equip;
        }

        /// <summary>
        /// Attack the wall play shake sound.
        /// </summary>
        public override void PlayFadeSound()
        {
        }
    }
}
