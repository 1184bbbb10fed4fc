/*
 * Counts a time down to zero with a linear iTween value tween on this GameObject, which calls back
 * into this component by method name. StartCountDown stores the callbacks and restarts the tween,
 * the two callback methods record remaining time and completion, and AddTime restarts from the
 * extended remainder while running.
 */
using UnityEngine;
using System.Collections;

public class TTPCountDownTimer : MonoBehaviour {
	private float currentRemain = 0.0f;
	
	private bool isComplete = true;
	
	public delegate void cbTTPCountDownTimerComplete();
	public delegate void cbTTPCountDownTimerUpdate(float time);
	
	private cbTTPCountDownTimerUpdate callbackUpdate;
	private cbTTPCountDownTimerComplete callbackComplete;
	
	public void StartCountDown(float time, cbTTPCountDownTimerUpdate cbUpdate, cbTTPCountDownTimerComplete cbComplete)
	{
		callbackUpdate = cbUpdate;
		callbackComplete = cbComplete;
		isComplete = false;
		// From equals time, so the value falls one unit per second; the onupdate and oncomplete
		// strings must match the method names below.
		Hashtable countDown = iTween.Hash("from",time,"to",0,"time",time,"easetype",iTween.EaseType.linear,"onupdate","countDownUpdate","oncomplete","countDownComplete","oncompletetarget",gameObject);
		
		iTween.Stop (gameObject);
		iTween.ValueTo (gameObject, countDown);
	}
	
	public void Stop()
	{
		iTween.Stop (gameObject);
		isComplete = true;
	}
	
	public float GetCurrentRemain()
	{
		return currentRemain;	
	}
	
	public bool GetIsComplete()
	{
		return isComplete;	
	}
	
	public bool AddTime(float time)
	{
		// Example: with 3 left, AddTime(2) restarts a 5-second countdown; once complete, only the
		// stored value grows.
		currentRemain += time;
		if(!isComplete)
		{
			StartCountDown(currentRemain, callbackUpdate, callbackComplete);
		}
		return true;
	} 
	
	protected void countDownUpdate(float remain)
	{
		currentRemain = remain;
		if(callbackUpdate != null)
		{
			callbackUpdate(remain);
		}
	}
	
	protected void countDownComplete()
	{
		isComplete = true;
		if(callbackComplete != null)
		{
			callbackComplete();
		}
	}
}
