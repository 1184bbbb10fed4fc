/*
 * Tracks the timing of one research entry. The start time is stored as DateTime ticks, with -1
 * meaning no research is running. The state is worked out on demand from the player's star count
 * and the time left. ResearchLabItemStruct is the saved form, pairing a tool ID with its start
 * ticks.
 */
using UnityEngine;
using System;

public class ResearchLabItemStruct{
	public int toolID;
	public long lastBuildTime;
}


public class ResearchLabItemModel{
	public ResearchLabItemConfig _itemConfig;
	private long _startTime = -1L;
	public float _remainTime = -1;

	public ResearchLabItemModel(long startTime, ResearchLabItemConfig itemConfig)
	{
		_startTime = startTime;
		_itemConfig = itemConfig;
	}

	public void UpdateTime()
	{
		if(_startTime != -1){
			_remainTime = GetRemainTime();
		}
	}

	public void SetStartTime(long startTime)
	{
		_startTime = startTime;
	}

	public WZLZResearchLabItemState GetResearchItemState()
	{
		int starCount = WZLZDataManager.Instance().GetStarCount();

		if(_itemConfig._unlockCondition > starCount)
			return WZLZResearchLabItemState.Lock;

		if(_startTime == -1)
			return WZLZResearchLabItemState.Idle;

		// Reading the state also refreshes _remainTime as a side effect, which the UI and the skip
		// price rely on.
		_remainTime = GetRemainTime();
		if(_remainTime == 0f)
			return WZLZResearchLabItemState.Done;

		return WZLZResearchLabItemState.Work;
	}

	public float GetRemainTime()
	{
		float time = -1;

		if(_startTime < 0)
			return time;

		DateTime startTime = new DateTime (_startTime);
		TimeSpan t = DateTime.Now - startTime;
		// For example, 600 seconds of research started 700 seconds ago gives -100. That is clamped
		// to 0, so the state reads Done.
		time = _itemConfig._researchTime - (float)t.TotalSeconds;

		if(time < 0)
			time = 0;

		return time;
	}

	public void SetResearchStart()
	{
		_startTime = DateTime.Now.Ticks;
	}

	public void SetResearchDone()
	{
		_startTime = -1L;
	}
}
