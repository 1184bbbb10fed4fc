/*
 * Moves the object along a curved path through three points to a target in local space. It then
 * fades the object out over 0.4 s and destroys it when the fade ends.
 */
using System;
using UnityEngine;

public class BezierMoveAnimation : MonoBehaviour
{
    public void Play(Vector3 desPos,float duration,float delay,float deviation)
    {
        Vector3 srcPos = this.transform.localPosition;

        // For srcPos (0,0) and deviation 50, midX falls in 30..50, or in -50..-30 after the
        // coin-flip mirror below, and midY falls in -50..-30.
        float midX = srcPos.x + UnityEngine.Random.Range(deviation - 20, deviation);
        float midY = srcPos.y + UnityEngine.Random.Range(-deviation, -deviation + 20);
        if (UnityEngine.Random.value > 0.5f) midX = 2 * srcPos.x - midX;

        Vector3 midPos = new Vector3(midX, midY, desPos.z);

        Vector3[] vectorsArray = new Vector3[3] { srcPos, midPos, desPos };
        Debug.Log("current:" + srcPos);
        Debug.Log("mid:" + midPos);
        Debug.Log("desPos:" + desPos);
        iTween.MoveTo(this.gameObject, iTween.Hash("path", vectorsArray, "islocal", true, "delay", delay, "time", duration, "easetype", iTween.EaseType.easeInCubic));
        // The fade starts delay plus duration seconds after Play, once the sprite's path has
        // ended.
        iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", 0.4f, "delay", delay + duration, "oncompletetarget", this.gameObject, "oncomplete", "animationaDone"));

    }

    /// <summary>
    /// The fade's oncomplete calls this method by name, so renaming it stops the destruction.
    /// </summary>
    public void animationaDone()
    {
        GameObject.Destroy(this.gameObject);
    }

}
