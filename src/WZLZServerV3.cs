/*
 * Groups the login, sync, account, SNS-binding and cover-data entry points. Every method body here
 * is empty, so each call returns at once.
 */
using TTPHttpResponseV3;
using NorvaLin;
using UnityEngine;
using WuZiLianZhu;
using TTPCommumication;
/// <summary>
/// 符石乱斗服务器逻辑处理类
/// </summary>
public class WZLZServerV3
{
    #region 联网逻辑
    /// <summary>
    /// 登录按钮
    /// </summary>
    public void Login()
    {

    }

    public void SyncToServer()
    {

    }
    #endregion

    #region HttpV3 Funcion

    public void SetAccountInfo()
    {

    }

    public void BindingSNS()
    {

    }

    public void SetCoverData()
    {

    }
    #endregion
}
