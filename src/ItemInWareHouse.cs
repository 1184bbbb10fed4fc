/*
 * Draws one item cell: its sprite and localized name, an optional "xN" count, a "new skin" flag
 * and an "equipped" marker, all looked up from the item's config. Init fills the cell, and the
 * collider wired in Start passes clicks to the callback stored by Init.
 */
using UnityEngine;
using WuZiLianZhu;

public class ItemInWareHouse : MonoBehaviour 
{
	public UISprite sprtBG;
	public UISprite sprtItem;
	public GameObject goCollider;
	public UILabel lblName;
	public UILabel lblItemNum;
	public GameObject goEquip;
	public GameObject lblNew;
	
	private bool _isSelected;
	private WZLZGameItemType _item;
	private cbItemInWareHouseClick _cbClick;
	
	void Start ()
	{
		if (goCollider != null) 
		{
			// Uses +=, so the collider gets one handler per Start. Init only swaps the stored
			// callback.
			UIEventListener.Get(goCollider).onClick += onThisClick;
		}
	}
	
	public void Init (WZLZGameItemType item, cbItemInWareHouseClick cb, int itemCount = 1, bool isSkin = false, bool isEquip = false, bool isShowNum = true)
	{
		// The object is renamed from the item's enum value, so Coal gives "Item_" plus its
		// integer.
		name = "Item_" + (int)item;
		// An empty slot hides the sprite, name and collider and returns early. The earlier _item
		// and callback are kept, but the hidden collider stops clicks.
		if (item == WZLZGameItemType.None)
		{
			this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f ,1.0f);
			sprtItem.gameObject.SetActive(false);
			lblName.gameObject.SetActive(false);
			goCollider.SetActive(false);
			return;
		}
		
		_item = item;
		_cbClick = cb;
		goCollider.SetActive(true);
		updateContent(itemCount, isShowNum);
		SetSelected(false);
		if (lblNew != null)
		{
			// The flag shows only for skins that the saved game data lists in its new-skin record.
			bool isNewSkin = (isSkin && WZLZDataManager.Instance().GameData.HasNewSkinInRecord((int)item));
			ShowNewFlag(isNewSkin);
		}
		showEquip(isEquip, isSkin);
	}

    public void ShowNewFlag(bool isNewSkin)
    {
		lblNew.SetActive(isNewSkin);
    }
	
	public void onThisClick(GameObject go)
	{
		if (_cbClick != null)
		{
			_cbClick(this);
		}
	}

	private void updateContent (int itemCount = 1, bool isShowNum = true)
	{
		// If the item has no config, nothing in the cell is updated and the previous content
		// stays.
		WZLZGameItem config = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(_item);
		if (config != null)
		{
			sprtItem.gameObject.SetActive(true);
			lblName.gameObject.SetActive(true);
			sprtItem.spriteName =  config._spriteName;
			// MakePixelPerfect resizes the sprite; the scale is saved and restored so only the
			// size changes, not the scale set up in the prefab.
			Vector3 localScale = sprtItem.transform.localScale;
			sprtItem.MakePixelPerfect();
			sprtItem.transform.localScale = localScale;
			lblName.text =  LocalTextManager.SharedTextManager().GetItemName(config._type);
			if (!isShowNum)
			{
				lblItemNum.gameObject.SetActive(false);
			}
			else
			{
				lblItemNum.gameObject.SetActive(true);
				lblItemNum.text = "x" + itemCount.ToString();
			}
		}
	}
	
	private void showEquip(bool isEquip, bool isSkin)
	{
		// Cells whose prefab lacks the marker or background skip this step. Otherwise the marker
		// shows only when isSkin and isEquip are both true.
		if (goEquip == null || sprtBG == null)
		{
			return;
		}
		
		if (!isSkin)
		{
			goEquip.SetActive(false);
		}
		else if (isEquip)
		{
			goEquip.SetActive(true);
		}
		else
		{
			goEquip.SetActive(false);
		}
	}
	
	public void SetSelected(bool flag)
	{
		_isSelected = flag;
	}
	
	public WZLZGameItemType GetGameItem()
	{
		return _item;
	}
}
