using UnityEngine;

public class DialogRankUp : NORDETIADialogBase
{
	public AnimNumLabel animNum;
	private int _rank;
	private int _score;
	private string _stageName;
	
	/// <summary>
	/// Both buttons stay disabled until the rank count-up starts after 0.3 s. The rank is
	/// stored only when lblBody exists, so the share text uses it.
	/// </summary>
	public void Show(int rank, int score,string stageName, NorvaLin.NORDETIATools.commonCallback callbackOk, NorvaLin.NORDETIATools.commonCallback callbackClose, bool isAnmation = false)
	{
		_stageName = stageName;
		_score = score;
		
		if (lblBody != null)
		{
			_rank = rank;
			Invoke("showRankAnim", .3f);
		}
		
		hs = callbackOk;
		_isAnimShow = isAnmation;
		if (btnOk != null)
			btnOk.isEnabled = false;
		if (btnClose != null)
			btnClose.isEnabled = false;
		doShowDialog();	
	}
	
	private void showRankAnim()
	{
		animNum.setAnimNum(_rank, 0.38f);
		if (btnOk != null)
			btnOk.isEnabled = true;
		if (btnClose != null)
			btnClose.isEnabled = true;
	}
	
	protected override void doShowDialog()
	{
		base.doShowDialog();
	}

	/// <summary>
	/// OK shares a localized message built from stage name, rank and score, and does not close the
	/// dialog.
	/// </summary>
	public override void btnOkClick(GameObject go)
	{
		string msg = LocalTextManager.SharedTextManager().GetText(719, _stageName, _rank.ToString(), _score.ToString());
		ShareContentWrapper.Instance().ShowShareView(msg);
	}
}
