/*
 * Shows one treasure icon loaded from Resources, either with an "x" count label or as an unknown
 * placeholder. When its collider is clicked, it reports the treasure's id through the stored
 * callback.
 */
using UnityEngine;

using NorvaLin;
using static NorvaLin.TTPTools;
using WuZiLianZhu;

public class UITreasureItem : MonoBehaviour
{
	public UITexture texture;
	public UILabel lblNum;
	public GameObject goIconUnknown;
	
	public NorvaLin.TTPTools.commonCallbackInt cbThisClick;
	public GameObject goCollider;
	
	WZLZTreasureItem treasureItem;
	
	void Awake()
	{
		// Subscribes once per object; later init calls only replace the item and the callback that
		// the click uses.
		UIEventListener.Get(goCollider).onClick += thisClick;
	}
	
	public void init(WZLZTreasureItem item, commonCallbackInt cb)
	{
		texture.gameObject.SetActive(true);
		lblNum.gameObject.SetActive(false);
		goIconUnknown.SetActive(false);
		loadTexture(item.pic);
		treasureItem = item;
		cbThisClick = cb;
	}
	
	
	public void init(WZLZTreasureItem item, int num, commonCallbackInt cb)
	{
		texture.gameObject.SetActive(true);
		loadTexture(item.pic);
		
		lblNum.gameObject.SetActive(true);
		lblNum.text = "x" + num;
		
		goIconUnknown.SetActive(false);
		treasureItem = item;
		cbThisClick = cb;
	}
	
	/// <summary>
	/// Leaves treasureItem and cbThisClick as they were, so an earlier item still reports clicks.
	/// </summary>
	public void initAsUnknown()
	{
		texture.gameObject.SetActive(false);
		lblNum.gameObject.SetActive(false);
		goIconUnknown.SetActive(true);
	}
	
	void loadTexture(string pic)
	{
		string path = "TreasureCompress/" + pic;
		Texture2D tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
		texture.mainTexture = tex;
		
		// The icon is forced to 128×128 whatever the loaded texture's size.
		texture.width = 128;
		texture.height = 128;
		
	}
	
	public void thisClick(GameObject go)
	{
		Debug.Log("this Click");
        // Clicks before any init do nothing.
        if (cbThisClick != null && treasureItem != null)
        {
            cbThisClick(treasureItem.id);
        }
	}
}
