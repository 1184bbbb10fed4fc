/*
 * Button handlers that log, then call Init or Login on the shared wrapper with null callbacks.
 */
using UnityEngine;

public class TestWechatController : MonoBehaviour
{
	public void OnBtnInitClick()
	{
        Debug.Log("OnBtnInitClick()");
        TTPWechat.sharedIntance().Init(null);
	}

    public void OnBtnLoginClick()
    {
        Debug.Log("OnBtnLoginClick()");
        TTPWechat.sharedIntance().Login(null);
    }
}
