/*
 * Plain data pairing a user's info with an integer score.
 */
using System.Security;
using UnityEngine;
using WuZiLianZhu;

public class EndlessRankStruct
{
    public UserInfo userInfo;
    public int score;
}
