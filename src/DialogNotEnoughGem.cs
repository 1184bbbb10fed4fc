/*
 * Shows the not-enough-gem prompt and, when the buy button is clicked, routes by the stored jump
 * type. Reward runs the stored callback directly, while IndepedentGemDialog and Shop open the
 * matching purchase dialog under this dialog's parent and pass the callback on to it. Whichever
 * branch runs, the dialog then closes, after any new dialog has been created.
 */
using UnityEngine;
using NorvaLin;

public class DialogNotEnoughGem : TTPDialogBase
{
    public GameObject btnBuyGem;
    private TTPTools.commonCallback _cbCloseChargeDialog;
    private DialogNotEnoughGemJumpType _jumpType;

    public void Show(TTPTools.commonCallback cbCloseChargeDialog, DialogNotEnoughGemJumpType type)
    {
        _cbCloseChargeDialog = cbCloseChargeDialog;
        _jumpType = type;
        UIEventListener.Get(btnBuyGem).onClick= OnBtnBuyGemClick;
        doShowDialog();
    }

	public void OnBtnBuyGemClick(GameObject go)
	{
        if (DialogNotEnoughGemJumpType.Reward == _jumpType)
        {
            if (_cbCloseChargeDialog != null)
            {
                _cbCloseChargeDialog();
            }
        }
        else if (DialogNotEnoughGemJumpType.IndepedentGemDialog == _jumpType)
        {
            GameObject parent = this.transform.parent.gameObject;
            wzlzIAPManager.Instance().ShowDialogIndepedentBuyGem(parent, _cbCloseChargeDialog);
        }
        else if (DialogNotEnoughGemJumpType.Shop == _jumpType)
        {
            GameObject parent = this.transform.parent.gameObject;
            wzlzIAPManager.Instance().ShowDialogShop(parent, _cbCloseChargeDialog);
        }
        close();
	}
}
