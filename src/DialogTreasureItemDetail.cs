/*
 * Shows a treasure item's name, description and picture, loading the picture from Resources under
 * TreasureCompress and drawing it at 400×400.
 */
using UnityEngine;

public class DialogTreasureItemDetail : TTPDialogBase
{
	public UILabel lblName;
	public UILabel lblDesc;
	public UITexture texture;

	public void show(WuZiLianZhu.WZLZTreasureItem treasureItem) {
		lblName.text = treasureItem.name;
		lblDesc.text = treasureItem.desc;
		loadTexture (treasureItem.pic);

		this.doShowDialog ();
	}

	private void loadTexture(string pic) {
		string fullPath = "TreasureCompress/" + pic;
		// Resources.Load gives null for a missing asset, so the texture is then cleared while the
		// name and description still show.
		Texture2D texture2D = Resources.Load (fullPath, typeof(Texture2D)) as Texture2D;
		texture.mainTexture = texture2D;
		texture.width = 400;
		texture.height = 400;
	}

	public override void btnOkClick (GameObject go){
		base.btnOkClick (go);
	}
}
