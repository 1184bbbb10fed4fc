/*
 * On click, sets the Pressed animator trigger and plays an optional sound at the set volume and
 * pitch. After delay seconds it then runs each EventDelegate in lstOnClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAnimatedButton : MonoBehaviour {
    
    //鼠标点击时，短暂悬停时长
    public float delay = 0f;

    //点击按钮时，要播放的声效
    public AudioClip audioClip;

    //音量大小
    [Range(0f, 1f)]
    public float volume = 1f;

    //音调
    [Range(0f, 2f)]
    public float pitch = 1f;

    //按键动作
    private Animator _animator;
    //点击回调函数的集合，对象里面委托函数将会在点击触发时候一并执行
    public List<EventDelegate> lstOnClick = new List<EventDelegate>();

    void Start() {
        // The animator is optional. UIEventListener.Get adds a listener if the object has none
        // before the click handler is subscribed.
        _animator = this.GetComponent<Animator>();

        //绑定Button上的Get()调用的函数
        UIEventListener.Get(this.gameObject).onClick += OnClickCallback;

	}

    public void OnClickCallback(GameObject go)
    {
        //动画特效
        if (_animator != null)
        {
            Debug.Log("SetTrigger: Pressed");
            _animator.SetTrigger("Pressed");
        }

        //播放伴音
        if (audioClip != null)
        {
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
      
        //调用委托函数
        Invoke("doOnClick", delay);
    }

    /// <summary>
    /// Reached through Invoke by name from OnClickCallback, so renaming this method stops the
    /// callbacks from running.
    /// </summary>
    protected void doOnClick()
    {
        EventDelegate.Execute(lstOnClick);
    }
}
