/*
 * Ink tile sprite that stores its SpecialTile and fades without sound.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteInk : SpriteMovableTile
{
    SpecialTile _spriteInk;

    public SpriteInk()
        : base()
    {

    }

    public void SetInk(SpecialTile st)
    {
        _spriteInk = st;
        _currentTile = st;
    }

    public SpecialTile GetInk() 
    {
        return _spriteInk;
    }

    /// <summary>
    /// Empty override, so ink removal plays no fade sound.
    /// </summary>
    public override void PlayFadeSound()
    {
    }
}
