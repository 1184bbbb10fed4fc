using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchSceneController : MonoBehaviour {
    public GameObject goProgressBar;
    public UILabel lblProgress;
    private const int length = 500;

    void Start()
    {
        StartCoroutine(LoadYourAsyncScene()); 
    }

    IEnumerator LoadYourAsyncScene()
    {
        // The Application loads the Scene in the background as the current Scene runs.

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("WZLZGameScene"); 

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            lblProgress.text = string.Empty + ((int)(asyncLoad.progress * 100.0f)) + "%";
            UISprite sprite = goProgressBar.GetComponent<UISprite>();
            // Width follows load progress on a 500-wide bar; progress 0.5 gives a width of 250.
            sprite.width = (int)(length * asyncLoad.progress);
            yield return null;
        }

        // The loop exits as soon as isDone is set, before the final value is drawn, so the full
        // state is set here.
        lblProgress.text = "100%";
        UISprite sprt = goProgressBar.GetComponent<UISprite>();
        sprt.width = length;
    }
}
