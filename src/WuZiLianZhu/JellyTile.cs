/*
 * Jelly layer on a cell whose level drops by one per attack.
 */
using UnityEngine;

namespace WuZiLianZhu {
    public class JellyTile : TileBase {
        private JellyTileLevel _level;

        public JellyTile(int x, int y, JellyTileLevel level) : base(x, y) {
            _level = level;
        }

        public JellyTileLevel GetJellylevel() {
            return _level;
        }

        public void SetJellylevel(JellyTileLevel level) {
            _level = level;
        }

        /// <summary>
        /// Lowers the level by one and returns the new level. A result below 0 or above 3 is logged
        /// as an error and set to 0: level 2 gives 1, while level 0 gives -1, which becomes 0.
        /// </summary>
        public JellyTileLevel AttackJelly() {
            int levelInt = (int)_level - 1;
            if (levelInt < 0 || levelInt > 3)
            {
                Debug.LogError("out of jelly level range");
                levelInt = 0;
                SetJellylevel((JellyTileLevel)levelInt);
                return (JellyTileLevel)levelInt;
            }
            SetJellylevel((JellyTileLevel)levelInt);
            return (JellyTileLevel)levelInt;
        }
    }
}
