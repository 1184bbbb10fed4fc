/*
 * Tool button that reports itself as the Hourglass tool and keeps an AddTime of 30 by default,
 * whose setter logs and rejects values below 1.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpriteGlass : GameToolBase
{
	public override void InitItem()
	{
		base.InitItem();
		itemtype = ToolType.Hourglass;
	}

	private int _addTime = 30;
	public int AddTime
	{
		get
		{
			return _addTime;
		}
		set
		{
			if (value < 1) 
			{
				Debug.LogError("不可小于1");
				return;
			}
			_addTime = value;
		}
	}
}
