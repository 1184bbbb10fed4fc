/*
 * Reuses the independent gem purchase dialog unchanged under another class name.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class ChargeGemPanel : IndepedentBuyGemDialog{

}
