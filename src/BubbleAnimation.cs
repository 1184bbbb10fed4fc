/*
 * Floats the object upward by offset in local space while fading it out, with both starting after
 * the same delay. It then returns the object to the pool or destroys it.
 */
using UnityEngine;

public class BubbleAnimation : MonoBehaviour
{
    private bool _isObjectPool = false;
    public void Play(float offset,float duration,float delay,bool isObjectPool = false)
    {
        Vector3 desPos = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + offset, this.transform.localPosition.z);
        _isObjectPool = isObjectPool;

        iTween.MoveTo(this.gameObject, iTween.Hash("position", desPos, "islocal", true,"delay",delay, "time", duration));
        // The fade lasts 0.2 s longer than the move, so completion fires only after the bubble has
        // stopped moving.
        iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", duration+0.2f, "delay", delay, "oncompletetarget", this.gameObject, "oncomplete", "animationaDone"));

    }

    public void animationaDone()
    {
        if (_isObjectPool)
        {
            ObjectPoolManager.DestroyPooled(this.gameObject, 1f);
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }

    }

}
