using UnityEngine;

/// <summary>
/// The big hammer skill's strike: the hammer swings down from raised, the strike shakes it, and the
/// effect removes itself.
/// </summary>
public class AnimBigHammer : MonoBehaviour
{
	public GameObject goHammer;
	// Angle of the raised hammer, in degrees around z.
	public float raisedAngle = 60f;
	public float swingTime = 0.25f;
	// Seconds the effect stays after the swing.
	public float lifeTime = 0.8f;

	public void PlayAnim()
	{
		goHammer.transform.localRotation = Quaternion.Euler(0, 0, raisedAngle);
		iTween.RotateAdd(goHammer, iTween.Hash("amount", new Vector3(0, 0, -raisedAngle), "islocal", true, "time", swingTime,
			"easetype", iTween.EaseType.easeInBack, "oncomplete", "strike", "oncompletetarget", gameObject));
	}

	void strike()
	{
		iTween.ShakePosition(goHammer, iTween.Hash("y", 10f, "islocal", true, "time", 0.2f));
		Destroy(gameObject, lifeTime);
	}
}
