/*
 * Cloud tile sprite that adds nothing to SpriteTile beyond its constructor.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteCloud : SpriteTile
{
    public SpriteCloud()
        : base()
    {

    }
}
