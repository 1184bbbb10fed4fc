/*
 * Ball sprite variant that adds nothing to SpriteBall beyond its constructor.
 */
using UnityEngine;
using WuZiLianZhu;
using DragonBones;

public class SpriteBallDragon : SpriteBall
{
	public SpriteBallDragon()
		: base()
	{

	}
}
