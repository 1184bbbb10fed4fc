/*
 * Holds one flag, IsFreezeNewBall, which starts as true.
 */
using UnityEngine;


namespace WuZiLianZhu
{
    public class ItemUseInfo
    {
        public bool IsFreezeNewBall = true;
    }
}
