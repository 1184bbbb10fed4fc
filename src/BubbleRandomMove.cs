/*
 * Keeps an object drifting around its starting local position for as long as it is enabled. Each
 * enable starts a linear iTween move toward a random point at a random speed. The move's
 * completion callback then starts the next move, so the loop never ends on its own. Disabling
 * stops the tween and snaps the object back to the position captured in Awake.
 */
using System;
using UnityEngine;

public class BubbleRandomMove : MonoBehaviour
{
    public Vector3 moveDistance;
    public float minSpeed;
    public float maxSpeed;

    /// <summary>
    /// Captured once in Awake, so each random target stays centred on the original spot rather than
    /// on wherever the last move ended.
    /// </summary>
    Vector3 _originalPos;

    private void Awake()
    {
        _originalPos = this.transform.localPosition;
    }

    void playRandomMove()
    {
        float speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        iTween.Stop(this.gameObject);

        // iTween calls the oncomplete method by name on this object, so renaming moveDone would
        // silently end the loop after one move.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", getRandomPos(), "islocal", true,
               "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "moveDone"));
    }

    void moveDone()
    {
        iTween.Stop(this.gameObject);
        playRandomMove();
    }

    Vector3 getRandomPos()
    {
        float x = UnityEngine.Random.Range(-moveDistance.x, moveDistance.x);
        float y = UnityEngine.Random.Range(-moveDistance.y, moveDistance.y);

        // Each axis is offset by up to ±moveDistance; for example, a moveDistance x of 20 gives
        // targets from 18 to 58 when the original x is 38. The z of the target is forced to 0.
        Vector3 pos = new Vector3(_originalPos.x + x, _originalPos.y + y, 0);
        return pos;
    }

    void stopRandomMove()
    {
        iTween.Stop(this.gameObject);
    }

    private void OnEnable()
    {
        playRandomMove();
    }

    private void OnDisable()
    {
        stopRandomMove();
        this.transform.localPosition = _originalPos;
    }
}
