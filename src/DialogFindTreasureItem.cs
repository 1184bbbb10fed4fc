/*
 * Shows a found-treasure dialog with the item's name, its count rising by one (a current count of
 * 2 shows "2->3") and its picture loaded from Resources under TreasureCompress at 400×400; the
 * stored count itself is not changed here.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogFindTreasureItem : TTPDialogBase
{
	public UILabel lblTreasureName;
	public UILabel lblNum;
	public UITexture texture;
	
	public void show(WZLZTreasureItem item,bool isNew)
	{
		lblTreasureName.text = item.name;
		int oldNum = WZLZAccountManager.SharedAccountManager().getTreasureItemNum(item.id);
		lblNum.text = oldNum+"->"+(oldNum+1);
		loadTexture(item.pic);
		doShowDialog();
	}

	void loadTexture(string pic)
	{
		string strPath = "TreasureCompress/" + pic;
		Texture2D tt = Resources.Load(strPath, typeof(Texture2D)) as Texture2D;
		texture.mainTexture = tt;
		texture.width = 400;
		texture.height = 400;
	}
}
