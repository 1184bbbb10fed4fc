/*
 * Shows an effect once after a delay and then removes it. Show hides the object, reactivates it
 * after delay, and destroys it time seconds after it appears. Start sets a fixed scale of 500 on x
 * and y the first time the object is active.
 */
using UnityEngine;

public class WZLZBoomEffect : MonoBehaviour {

    public float time = 1.6f;

    public void Show(float delay)
    {
        gameObject.SetActive(false);
        Invoke("delayShow", delay);
        Invoke("delayDestroySelf", delay + time);
    }

    private void delayShow()
    {
        gameObject.SetActive(true);
    }

    void Start () {
        transform.localScale = new Vector3(500, 500, 0);
    }

    void delayDestroySelf()
    {
        Destroy(this.gameObject);
    }
}
