using UnityEngine;

/// <summary>
/// Pops its object open and closed: a scale from small to full size and back, or, without the
/// scale, a fade in and out. Callers that hide the object wait closeDuration first.
/// </summary>
public class UIPopup : MonoBehaviour
{
	public float openDuration = 0.3f;
	public float closeDuration = 0.25f;

	static readonly Vector3 SmallScale = new Vector3(0.1f, 0.1f, 0.1f);

	/// <summary>
	/// Opens after delay seconds: scales up from small when isScale, otherwise fades in.
	/// </summary>
	public void Open(float delay, bool isScale)
	{
		gameObject.SetActive(true);
		iTween.Stop(gameObject);
		if (isScale)
		{
			transform.localScale = SmallScale;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", openDuration, "delay", delay,
				"easetype", iTween.EaseType.easeOutBack));
		}
		else
		{
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", openDuration, "delay", delay));
		}
	}

	/// <summary>
	/// Closes after delay seconds: shrinks when isScale, otherwise fades out. The object stays
	/// active; the caller hides or destroys it.
	/// </summary>
	public void Close(float delay, bool isScale)
	{
		iTween.Stop(gameObject);
		if (isScale)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", SmallScale, "time", closeDuration, "delay", delay,
				"easetype", iTween.EaseType.easeInBack));
		}
		else
		{
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", closeDuration, "delay", delay));
		}
	}
}
