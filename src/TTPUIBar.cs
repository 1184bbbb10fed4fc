using UnityEngine;

/// <summary>
/// A progress bar: the fill sprite shows the percent, the two labels (text and its shadow) are
/// written by the owner.
/// </summary>
public class TTPUIBar : MonoBehaviour
{
	public UISprite spBar;
	public UILabel lblRemainNum;
	public UILabel lblRemainNumShadow;

	/// <summary>
	/// 0 is empty, 1 full; values outside are held to that range.
	/// </summary>
	public void setPercent(float percent)
	{
		spBar.fillAmount = Mathf.Clamp01(percent);
	}
}
