using UnityEngine;

/// <summary>
/// One day of the check-in calendar: its day number, its gift icon (closed until that day is
/// signed) and the signed mark. A tap hands the item to the calendar, which shows its rewards.
/// </summary>
public class UiItemInSign : MonoBehaviour
{
	public delegate void ItemClickDelegate(UiItemInSign item);

	public UISprite spIcon;
	public UILabel lblDay;
	public GameObject goCheckIn;

	public CheckInItemConfig _config;

	ItemClickDelegate _cbClick;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick += onClick;
	}

	public void Show(CheckInItemConfig config, ItemClickDelegate cbClick, bool isCheckIn)
	{
		_config = config;
		_cbClick = cbClick;
		lblDay.text = config.id.ToString();
		showCheckIn(isCheckIn);
	}

	/// <summary>
	/// The day has just been signed: the gift opens and the mark pops in.
	/// </summary>
	public void SetCheckIn()
	{
		showCheckIn(true);
		goCheckIn.transform.localScale = new Vector3(2f, 2f, 2f);
		iTween.ScaleTo(goCheckIn, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
	}

	void showCheckIn(bool isCheckIn)
	{
		spIcon.spriteName = isCheckIn ? _config.iconUnlockName : _config.iconLockName;
		goCheckIn.SetActive(isCheckIn);
	}

	void onClick(GameObject go)
	{
		if (_cbClick != null)
		{
			_cbClick(this);
		}
	}
}
