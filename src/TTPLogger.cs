/*
 * Passes messages to Unity's Debug log only while the static isActiveLog flag is true; clearing it
 * silences Log, LogWarning and LogError.
 */
using UnityEngine;

public class TTPLogger
{
    public static bool isActiveLog = true;
    
	public static void LogEditor(string str)
	{
	}
	
	public static void Log(string str)
	{
		if (isActiveLog) {
			Debug.Log (str);	
		}
	}
	
	public static void LogWarning(string str)
	{
		if (isActiveLog) {
			Debug.LogWarning (str);
		}
	}
	
	public static void LogError(string str)
	{
		if (isActiveLog) {
			Debug.LogError (str);
		}
	}
}
