/*
 * Pulses the object's local scale: it grows to 1.2 on x and y, then iTween's oncomplete callback
 * shrinks it back to 1.
 */
using UnityEngine;

public class FingerAnim : MonoBehaviour {
  private float duration = 0.2f;

  /// <summary>
  /// Play click animation and return time.
  /// </summary>
  public float PlayClickAnim() {
    iTween.ScaleTo(gameObject , iTween.Hash(
      "scale" , new Vector3(1.2f , 1.2f , 1f) ,
      "islocal" , true ,
      "time" , duration ,
      "oncomplete" , "scaleBigDone" , 
      "oncompletetarget" , gameObject , 
      "easetype", iTween.EaseType.linear
    ));

    // Both tweens use duration, so 0.2 + 0.2 gives 0.4.
    return duration * 2;
  }

  /// <summary>
  /// iTween calls this by its name string, so renaming it stops the shrink.
  /// </summary>
  void scaleBigDone() {
    iTween.ScaleTo(gameObject , iTween.Hash(
      "scale" , new Vector3(1f , 1f , 1f) ,
      "islocal" , true ,
      "time" , duration ,
      "easetype", iTween.EaseType.linear
    ));
  }
}
