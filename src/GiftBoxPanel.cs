/*
 * Shows the starter gift pack offer and whether it has been bought, reading that state from the
 * guide manager's completion record. ShowGiftBoxPanel wires the buy button once, sets the ad
 * texture if none is set and refreshes the state. A successful purchase refreshes the state again.
 */
using UnityEngine;
/// <summary>
/// 新手礼包控件。
/// </summary>
public class GiftBoxPanel  : MonoBehaviour{
	
	/// <summary>
	/// 用来控制不同可领取状态变灰的texture
	/// </summary>
	public UITexture uiTexture;
	
	public Texture2D textureAD;
	
	public GameObject btnBuy;
	public GameObject nodeBuyOver;
	
	private IAPBuyProductCallback _cbBuyProduct;
	
	private bool _isInit = false;
	
	private bool _isBought = false;
	
	public void ShowGiftBoxPanel() {
		if(!_isInit) {
			_isInit = true;
			//給按鈕添加事件
			AddEventListener();
		}
		//创建ad
		if(uiTexture.mainTexture == null) {
			uiTexture.mainTexture = textureAD;
			uiTexture.gameObject.SetActive(true);
		}
			
		updateTexture();
	}
	
	
	void updateTexture() {
		//是否已经购买了新手礼包
		_isBought = GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.BuyFirstGiftBoxRecord);
		// Not bought: the buy button shows and the picture is in full colour. Bought: the done
		// node shows and the picture is tinted grey.
		if(!_isBought) {
			btnBuy.SetActive(true);
			nodeBuyOver.SetActive(false);
			uiTexture.color = Color.white;
		}
		else {
			btnBuy.SetActive(false);
			nodeBuyOver.SetActive(true);
			uiTexture.color = Color.gray;
		}
	}
	
	//給按鈕添加事件
	public void AddEventListener() {
		UIEventListener.Get(btnBuy).onClick = ChargeableClick;
	}
	
	public void ChargeableClick(GameObject go) {
		// Once bought, clicks on the buy button start no purchase.
		if(!_isBought) {
			wzlzIAPManager.Instance().BuyProduct(WZLZDefine.ProductIDGiftBox,paySucess);
		}
		
	}
	
	void paySucess() {
		updateTexture();
	}
	
}
