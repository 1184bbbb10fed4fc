/*
 * Gem purchase dialog with four charge buttons, each passing its own product ID to the callback
 * given to Show. The dialog does no purchasing itself.
 */
using UnityEngine;
using static NorvaLin.TTPTools;

public class IndepedentBuyGemDialog : TTPDialogBase {
	
	/*以下是购买gem*/
	public GameObject btncChargeA;
	public GameObject btncChargeB;
	public GameObject btncChargeC;
	public GameObject btncChargeD;
	
	
	/// <summary>
	/// Set by Show; while it is null, every charge button does nothing.
	/// </summary>
	private IAPBuyProductCallback _cbBuyProduct;
	
	
	/// <summary>
	/// 显示宝石购买弹板
	/// </summary>
	/// <param name='cbBuy'>
	/// 成功购买宝石之后的回调。
	/// </param>
	public void Show(IAPBuyProductCallback cbBuy, commonCallback cbClose,bool isIndepedent = false) {
		_cbBuyProduct = cbBuy;
		
		AddEventListener();
		
		doShowDialog();
		_cbClose = cbClose;
	}
	
	//给宝石加的
	public void AddEventListener() {
		UIEventListener.Get(btncChargeA).onClick = ChargeableAClick;
		UIEventListener.Get(btncChargeB).onClick = ChargeableBClick;
		UIEventListener.Get(btncChargeC).onClick = ChargeableCClick;
		UIEventListener.Get(btncChargeD).onClick = ChargeableDClick;
	}
	
	public void ChargeableAClick(GameObject go){
		if(_cbBuyProduct != null) {
			// The product ID comes from the button; the second argument is always null here.
			_cbBuyProduct(WZLZDefine.ProductIDGemA, null);
		}
	}
	public void ChargeableBClick(GameObject go){
		if(_cbBuyProduct != null) {
			_cbBuyProduct(WZLZDefine.ProductIDGemB, null);
		}
	}
	public void ChargeableCClick(GameObject go){
		if(_cbBuyProduct != null) {
			_cbBuyProduct(WZLZDefine.ProductIDGemC, null);
		}
	}
	
	public void ChargeableDClick(GameObject go){
		if(_cbBuyProduct != null) {
			_cbBuyProduct(WZLZDefine.ProductIDGemD, null);
		}
	}
	
}
