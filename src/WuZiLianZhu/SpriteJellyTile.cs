/*
 * Shows an ice block whose sprite image follows its level, from Single to Treble.
 * AttackJellyForView lowers the level by one and hides the sprite once no level is left.
 */
using UnityEngine;

namespace WuZiLianZhu
{
	public class SpriteJellyTile : SpriteTile {
		private JellyTileLevel _level;
		public void SetJelly(TileBase tile,JellyTileLevel level = JellyTileLevel.Single)
		{
			_currentTile = tile;
			
			UISprite sp = goSprite.GetComponent<UISprite>();
			if(level == JellyTileLevel.Single){
				sp.spriteName = "IceBlock";
			}else if(level == JellyTileLevel.Double){
				sp.spriteName = "IceBlock2";
			}else if(level == JellyTileLevel.Treble){
				sp.spriteName = "IceBlock3";
			}
			sp.MakePixelPerfect();
			_level = level;
		}

		public void SetJellyTile(JellyTile tile)
		{
			// Only rebinds the tile; the level and the sprite image stay as they were.
			_currentTile = tile;
		}

		public void AttackJellyForView()
		{
			// Uses the enum's numeric value: a level that reaches 0 or below hides the block, any
			// other re-skins it through SetJelly.
			int newLevel = (int)_level - 1;
			if(newLevel <= 0)
			{
				goSprite.SetActive(false);
			}else{
				SetJelly(_currentTile,(JellyTileLevel)newLevel);
			}
		}

		public JellyTileLevel GetLevel()
		{
			return _level;
		}

		public override void PlayFadeSound(){
		}
	}
}
