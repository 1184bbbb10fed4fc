/*
 * Returning tourist login: resends the saved name and avatar with the current device id as binding
 * id, and ends in LoginBase.cbLoginDone. With no saved profile it logs an error and stops without
 * entering the game.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class TouristLogin : LoginBase
{
    public TouristLogin(LoginSceneController controller)
        : base(controller)
    {
        
    }

    override public void Login()
    {
        UserInfo userInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if (userInfo == null)
        {
            TTPLogger.LogError("userinfo == null");
            return;
        }

        SNSPlatform platform = SNSPlatform.NoPlatform;
        string name = userInfo.Name;
        string id = SystemInfo.deviceUniqueIdentifier;
        int avatarType = (int)userInfo.AvatarType;
        string avatarData = userInfo.AvatarData;

        login(platform, id, name, avatarType, avatarData, null);
    }
}
