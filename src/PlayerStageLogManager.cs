/*
 * Records one stage attempt. SetStageStartLog resets the step count and stamps the start time, and
 * AddStageStep counts moves. SetStageEndLog stamps the end, updates the fail counter and hands a
 * WZLZStageLog snapshot to WZLZDataManager.
 */
using System;
using UnityEngine;

public class PlayerStageLogManager
{
	public enum WZLZGameEndType
	{
		Sucess = 1,
		Lose = 2,
		Quit = 3, 
        Restart = 4,
	}
	private int _stageid ;
	private int _difficulty;
	private int _stepNumber;
	private string _beginTime;
	private string _endTime;
	private int _leftNumber; 
	private int _status;
	public PlayerStageLogManager()
	{
	}

	public void SetStageStartLog(int stageID,WZLZStageDifficulty difficulty)
	{
		_stepNumber = 0;
		_stageid = stageID;
		_difficulty = (int)difficulty;
		_beginTime = System.DateTime.Now.ToString();
	}
	public void AddStageStep()
	{
		_stepNumber++;
	}
	public void SetStageEndLog(int leftNumber,WZLZGameEndType type)
	{
		_endTime = System.DateTime.Now.ToString();
		_leftNumber = leftNumber;
		_status = (int)type;
		WZLZStageDifficulty diff = WZLZDataManager.Instance().SelectedStageDifficult;
		bool isFirstComplete = WZLZDataManager.Instance().FirstComplete;
		int lastStageId = WZLZDataManager.Instance().GetLastStageId();
		// A fail is counted only on the latest stage, at Normal difficulty, with more than 5 steps
		// and a non-success status: quitting after 6 steps counts, while quitting after 5 does
		// not. Otherwise, a first Normal completion clears the counter.
		if(lastStageId == _stageid && diff == WZLZStageDifficulty.Normal && (_stepNumber > 5 ) && _status != 1)
		{
			WZLZDataManager.Instance().GameData.AddFailTimes();
		}
		else if(diff == WZLZStageDifficulty.Normal && isFirstComplete)
		{
			WZLZDataManager.Instance().GameData.ClearFailTimes();
		}
		sendLogToServer();
	}


	private void sendLogToServer()
	{
		WZLZStageLog log = new WZLZStageLog();
		log.stageid= _stageid;
		log.difficulty = _difficulty;
		log.stepNumber = _stepNumber;
		log.beginTime = _beginTime;
		log.endTime = _endTime;
		log.leftNumber = _leftNumber;
		log.status = _status;
		WZLZDataManager.Instance().SetStageLog(log);
	}
}
