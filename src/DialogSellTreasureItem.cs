/*
 * Shows one bag treasure's name, description, price, count held and picture. On sell, it calls the
 * supplied callback with the item id and then closes.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogSellTreasureItem : NORDETIADialogBase
{
	public UILabel lblName;
	public UILabel lblDesc;
	public UILabel lblNum;
	public UILabel lblPrice;
	public UITexture texture;
	
	
	
	private int itemId;
	private NorvaLin.NORDETIATools.commonCallbackInt callbackSell;
	
	public void Show(int id, NorvaLin.NORDETIATools.commonCallbackInt cb)
	{
		WZLZTreasureItem config = WZLZConfigManager.sharedConfigManager().getTreasureItem(id);
		lblName.text = config.name;
		lblDesc.text = config.desc;
		lblPrice.text = "" + config.price;
		itemId = id;
		lblNum.text = "" + WZLZAccountManager.SharedAccountManager().getTreasureItemNum(id);
		
		loadTexture(config.pic);
		callbackSell = cb;
		doShowDialog();
	}
	
	
	
	private void loadTexture(string pic)
	{
		// Pictures load from Resources under TreasureCompress and are always drawn at 400 by 400,
		// whatever the source size.
		string strPath =  "TreasureCompress/" + pic;
		
		Texture2D tex = Resources.Load(strPath, typeof(Texture2D)) as Texture2D;
		texture.mainTexture = tex;
		texture.width = 400;
		texture.height = 400;
	}
	
	public override void btnOkClick(GameObject go)
	{
		base.btnOkClick(go);
	}
	
	public void btnSellClick()
	{
		// A null callback still closes the dialog without selling.
		if (callbackSell != null)
			callbackSell(itemId);
		
		close();
	}
}
