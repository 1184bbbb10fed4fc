/*
 * Restarts every listed UITweener from its beginning whenever the object is enabled, and disables
 * them all when it is disabled, so each showing replays the effect from the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterEffectComp : MonoBehaviour {

    public List<UITweener> lstUITween;

	void OnEnable () {
       
        ShowEffect();
	}

    void OnDisable()
    {
        HideEffect();
    }

    /// <summary>
    /// 显示动画
    /// </summary>
    public void ShowEffect()
    {
        foreach (var item in lstUITween)
        {
            item.enabled = true;
            item.ResetToBeginning();
        }
    }

    /// <summary>
    /// 隐藏动画
    /// </summary>
    public void HideEffect()
    {
        foreach (var item in lstUITween)
        {
            item.enabled = false;
        }
    }
}
