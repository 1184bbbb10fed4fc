/*
 * Shows one confirmation dialog in either a buy mode, which charges the fill-skill gem price, or a
 * use mode, which only confirms. Each Show method stores the caller's callback, switches which of
 * the two buttons is visible and then opens the dialog. The visible button's click handler runs
 * the stored callback and closes the dialog. The buy path checks the player's gem balance first
 * and, when it is too low, opens a charge dialog instead of spending.
 */
using UnityEngine;
using static NorvaLin.TTPTools;

public class DialogUseSkill : TTPDialogBase {
	
	public GameObject goMyGem;
	public UISprite spGemBG;
	public UILabel lblMyGem;
	public UILabel lblCostGem;
	
	public GameObject btnBuySkill;
	public GameObject btnUseSkill;
	
	protected commonCallback _cbBuy;
	protected commonCallback _cbUse;
	
	/// <summary>
	/// Both buttons get their handlers once here with +=, so the Show methods only need to change
	/// which button is active.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		if(btnBuySkill != null) {
			UIEventListener.Get(btnBuySkill.gameObject).onClick += onBtnBuyClick;
		}
		
		if(btnUseSkill != null) {
			UIEventListener.Get(btnUseSkill.gameObject).onClick += onBtnUseClick;
		}
	}
	
	public void ShowBuyPanel(commonCallback cbBuy,commonCallback cbGiveUp = null) {
		_cbBuy = cbBuy;
		_cbGiveUp = cbGiveUp;
		btnBuySkill.SetActive(true);
		btnUseSkill.SetActive(false);
		lblBody.text = LocalTextManager.SharedTextManager().GetText(TEXT_MESSAGE.TM_BUY_FILL_SKILL);
		lblCostGem.text = WZLZDefine.FillSkillGemPrice.ToString();
		goMyGem.SetActive(true);
		updateMyGem();
		
		doShowDialog();
		
	}
	
	public void ShowUsePanel(commonCallback cbUse,commonCallback cbGiveUp = null) {
		_cbUse = cbUse;
		_cbGiveUp = cbGiveUp;
		btnBuySkill.SetActive(false);
		btnUseSkill.SetActive(true);
		lblBody.text = LocalTextManager.SharedTextManager().GetText(TEXT_MESSAGE.TM_USE_FILL_SKIL);
		lblCostGem.text = WZLZDefine.FillSkillGemPrice.ToString();
		goMyGem.SetActive(false);
		
		doShowDialog();
	}
	
	
	/// <summary>
	/// Widens the gem background to fit the balance text: a label 40 pixels wide gives a background
	/// width of 240 + 40 = 280.
	/// </summary>
	private void updateMyGem() {
		lblMyGem.text = WZLZDataManager.Instance().GetGem().ToString();
		int BgXoffset = 240;
		spGemBG.width = BgXoffset + lblMyGem.width;
	}
	
	public void onBtnBuyClick(GameObject go) {
		// When the balance is below the price, nothing is spent and the buy callback does not run.
		// The charge dialog is given updateMyGem so that it can refresh the balance shown here.
		if(WZLZDataManager.Instance().GetGem() < WZLZDefine.FillSkillGemPrice) {
			GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogGoChargeGem(transform.parent.gameObject);
			DialogNotEnoughGem dialog = goDialog.GetComponent<DialogNotEnoughGem>();
			dialog.Show(updateMyGem, DialogNotEnoughGemJumpType.IndepedentGemDialog);
			return;
		}
		WZLZDataManager.Instance().ConsumeGem((uint)WZLZDefine.FillSkillGemPrice);
		if(_cbBuy != null) {
			_cbBuy();
		}
		btnCloseClick(null);
	}
	
	public void onBtnUseClick(GameObject go) {
		if(_cbUse != null) {
			_cbUse();
		}
		base.btnCloseClick(null);
		
	}
}
