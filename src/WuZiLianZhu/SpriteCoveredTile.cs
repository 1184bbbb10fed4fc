/*
 * Shows a covering tile (knot or cloud) over a board cell and moves it with that cell.
 * SetCoveredTile binds the CoveredTile, picks the art and sets NGUI depth so a cloud draws above a
 * knot. MoveToNewPos tweens linearly to the tile's current board position, offset on z. It returns
 * the duration so callers can wait for the move.
 */
using UnityEngine;
using WuZiLianZhu;

namespace WuZiLianZhu
{
    public class SpriteCoveredTile : SpriteTile
    {
        CoveredTile _coveredTile;

        public SpriteCoveredTile()
            : base()
        {

        }

        public void SetCoveredTile(CoveredTile ct)
        {
            _currentTile = ct;
            _coveredTile = ct;

            UISprite sprite = goSprite.GetComponent<UISprite>();
            if(sprite == null)
            {
                // Without a UISprite the tile is still bound, but no art is set.
                return;
            }
            if(ct.GetTileType() == CoveredTileType.Knot)
            {
                sprite.spriteName = "Knot";
                // NGUI depth: the knot at 200 sits below the cloud at 201.
                sprite.depth = 200;
            }
            else if(ct.GetTileType() == CoveredTileType.Cloud)
            {
                sprite.spriteName = "Cloud";
                sprite.depth = 201;
            }

            // Other covered types keep their current sprite name but are still resized to it.
            sprite.MakePixelPerfect();
        }

        public CoveredTile GetCoveredTile()
        {
            return _coveredTile;
        }

        public float MoveToNewPos()
        {
            // Board position from the tile, offset -10 on z, reached in 0.2 s.
            Vector3 newPos = WZLZGameSceneController.GetPosByTile(_coveredTile) + new Vector3(0, 0, -10);
            float time = 0.2f;
            
            iTween.MoveTo(this.gameObject, iTween.Hash("position", newPos,
                                                       "islocal", true,
                                                       "time", time,
                                                       "easetype", iTween.EaseType.linear));
            
            return time;   
        }
    }
}
