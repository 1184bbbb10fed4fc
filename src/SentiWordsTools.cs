/*
 * Loads a list of sensitive words from StreamingAssets at start and reports the first one found in
 * a given string.
 */
using UnityEngine;
using System.Collections;
using System;

public class SentiWordsTools : MonoBehaviour {
	private string[] _sentiWords;
	/// <summary>
	/// 加载敏感词汇文件
	/// </summary>
	/// <returns>The www.</returns>
	private IEnumerator LoadWWW() {
		WWW www;
		if (Application.platform == RuntimePlatform.Android) {
			www = new WWW(Application.streamingAssetsPath + "/SensitiveWords.txt");
		}
		else {
			www = new WWW("file://" + Application.streamingAssetsPath + "/SensitiveWords.txt");
		}
		yield return www;
		
		if(!www.Equals(string.Empty) && !www.Equals(null)) 
		{
			Debug.Log(www.text);
			// Entries are separated by the ideographic comma 、.
			_sentiWords = www.text.Split('、');
		}
	}

	void Start() {
		StartCoroutine("LoadWWW");
	}

	/// <summary>
	/// 检测是否包含敏感词汇
	/// </summary>
	/// <param name="str">检测的字符串</param>
	public string CheckSentiWords(string str) {
		// Needs LoadWWW to have finished. Empty and single-space entries are skipped, and null
		// means no word matched.
		foreach(string emp in _sentiWords)
		{
			if(str.Contains(emp) && !emp.Equals(string.Empty) && !emp.Equals(" "))
			{
				Debug.Log("包含敏感词汇:" + emp + ",需要进行替换");
				return emp;
			}
		}

		return null;
	}
}
