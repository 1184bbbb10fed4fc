/*
 * Shows one page of game help. The step config for the given id supplies a localized title and
 * body, a picture loaded from streaming assets and that picture's scale, and a label shows the
 * page's position among pageCount pages. The next and back buttons do not change the page here;
 * they call GameHelpManager's NextPage and LastPage.
 */
using UnityEngine;
using System.Globalization;
using NorvaLin;
using WuZiLianZhu;

public class DialogGameHelp : NORDETIADialogBase
{
	/** @brief 幫助 */
	public UITexture textureHelp;
	/** @brief 下一步 */
	public GameObject btnNext;
	/** @brief 上一步 */
	public GameObject btnBack;
	/** @brief 頁碼 */
	public UILabel lblPage;
	
	private GameHelpManager helpMng;

	protected override void Awake()
	{
		base.Awake();
		// Handlers are bound once in Awake, so repeated Show calls reuse them.
		UIEventListener.Get(btnNext).onClick = onClickNext;
		UIEventListener.Get(btnBack).onClick = onClickBack;
		helpMng = GameHelpManager.SharedGameHelpManager();
	}

	/** @brief 顯示指訂對話 */
	public void Show(int id, int currentPage, int pageCount, NORDETIATools.commonCallback cbClose)
	{
		hs = cbClose;
		var itemObj = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetGameHelpStepConfig(id);
		// 文字
		string strTitle = LocalTextManager.SharedTextManager().GetText (itemObj.titleID);
		lblTitle.text = strTitle;
		
		string strDia = LocalTextManager.SharedTextManager().GetText (itemObj.describeID);
		// The localized body stores line breaks as a backslash followed by n, and these become
		// real newlines.
		lblBody.text = strDia.Replace("\\n","\n");
		StreamingAssetsHelper.sharedHelperr().SetImage(itemObj.pictureName, textureHelp, true);
		
		if(textureHelp != null){
			var scale = itemObj.pictureScale.Split(';');
			// pictureScale is "x;y", and the invariant culture makes "0.8;1.2" parse the same in
			// every locale. The scale is set on the texture's parent, not on the texture.
			textureHelp.transform.parent.localScale = new Vector3(float.Parse(scale[0], CultureInfo.InvariantCulture),float.Parse(scale[1], CultureInfo.InvariantCulture),1);
		}
		// currentPage is zero-based. With currentPage 2 and pageCount 5, the integer 2+1 is
		// computed first, giving "3/5". The back button is hidden only on the first page, and
		// btnNext is not changed here.
		lblPage.text = currentPage+1+"/"+pageCount;
		if (currentPage == 0)
		{
			btnBack.SetActive(false);
		} else
		{
			btnBack.SetActive(true);
		}
	}

	/** @brief 下一步 */
	void onClickNext(GameObject button)
	{
		helpMng.NextPage ();
	}

	/** @brief 上一步 */
	void onClickBack(GameObject button)
	{
		helpMng.LastPage ();
	}
}
