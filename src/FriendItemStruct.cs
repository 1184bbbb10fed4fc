/*
 * Plain data pairing a user's info with an integer sendStamina value.
 */
using System.Security;
using UnityEngine;
using WuZiLianZhu;

public class FriendItemStruct
{
    public UserInfo userInfo;
    public int sendStamina;
}
