using UnityEngine;
using WuZiLianZhu;

/// <summary>
/// A resource change popping up over the HUD: the resource's icon and the signed amount rise a
/// little and the item goes.
/// </summary>
public class UIPopResourceItem : MonoBehaviour
{
	public UISprite spIcon;
	public UILabel lblNum;
	public float riseHeight = 40f;
	public float time = 1f;

	/// <summary>
	/// value is the change: 5 shows "+5", -5 shows "-5".
	/// </summary>
	public void PopResource(WZLZResourceType type, int value)
	{
		spIcon.spriteName = UILogicTools.GetResourceSpriteName(type);
		lblNum.text = value > 0 ? "+" + value : value.ToString();

		Vector3 target = transform.localPosition + new Vector3(0, riseHeight, 0);
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "islocal", true, "time", time,
			"easetype", iTween.EaseType.easeOutCubic, "oncomplete", "popDone", "oncompletetarget", gameObject));
	}

	void popDone()
	{
		Destroy(gameObject);
	}
}
