/*
 * Runs a one-shot score effect. After the given delay it shows the tile-break object, and 0.1 s
 * later it plays two sounds, swaps the tile effect for the star effect and moves the star to the
 * score object's world position. When the move ends, it destroys its own game object.
 */
using UnityEngine;
using System.Collections;

public class ScoreLightEffect : MonoBehaviour {

    public GameObject tileEffect;
    public GameObject starEffect;
    public GameObject tileBreak;

    public void FlyToScore(float delay, GameObject scoreObj)
    {
        StartCoroutine(delayHideTileEffect(delay, scoreObj));
    }

    private IEnumerator delayHideTileEffect(float delay, GameObject scoreObj)
    {
        yield return new WaitForSeconds(delay);
        tileBreak.SetActive(true);
        StartCoroutine(delayFlyToScore(0.1f, scoreObj));
    }

    private IEnumerator delayFlyToScore(float delay, GameObject scoreObj)
    {
        yield return new WaitForSeconds(delay);

        SoundEffectManager.sharedSoundManager().PlaySoundEffect("Bubble2", 0.8f, 0.1f);
        SoundEffectManager.sharedSoundManager().PlaySoundEffect("AddScore", 0.1f, 0.2f);
        tileEffect.SetActive(false);
        starEffect.SetActive(true);
        // iTween calls LightFlyDone by name on this object when the move ends, so renaming that
        // method stops the self-destroy.
        iTween.MoveTo(starEffect, iTween.Hash("position", scoreObj.transform.position, "islocal", false, "speed", 3.8f,
        "time", 0.3f, "easetype", iTween.EaseType.linear, 
        "oncomplete", "LightFlyDone", "oncompletetarget", this.gameObject));
    }

    private void LightFlyDone() 
    {
        Destroy(this.gameObject);
    }
}
