/*
 * First login for a device with no account. Login saves a fresh profile keyed by the device id,
 * with the device name and a local avatar, and sends it. For a new user, cbLoginDone opens the
 * create-user dialog, whose SetUserInfo callback saves the chosen name and avatar locally and on
 * the server. For an existing user, it overwrites local data with the server's. Every path ends
 * online or offline.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

/// <summary>
/// Tourist first time login.
/// </summary>
public class TouristFirstTimeLogin : LoginBase
{
    public TouristFirstTimeLogin(LoginSceneController controller)
        : base(controller)
    {
        
    }

    override public void Login()
    {
        // first time login
        UserInfo localData = new UserInfo();
        localData.Platform = SNSPlatform.NoPlatform;
        localData.BindingId = SystemInfo.deviceUniqueIdentifier;
        localData.Name = SystemInfo.deviceName;
        localData.AvatarType = AvatarType.Local;
        localData.AvatarData = WZLZDefine.LocalAvatarDog;

        WZLZDataManager.Instance().AccountData.SetUserInfo(localData);
        login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, null);
    }
    override protected void cbLoginDone(LoginToWZLZServerResult result)
    {
        if (result.IsSuccess)
        {
            string userId = result.UserId;
            // A new user keeps the server's id, and entering the game waits until the dialog calls
            // SetUserInfo.
            if (result.IsNewUser)
            {
                WZLZDataManager.Instance().AccountData.SetUserId(userId);
                _controller.ShowCreateUserDialog(userId, SetUserInfo);
            }
            else
            {
                WZLZDataManager.Instance().SetDataByLoginResult(result);
                enterGameOnline();
            }
        }
        else
        {
            enterGameOffline();
        }
    }

    public void SetUserInfo(string name, string avatarData)
    {
        UserInfo localData = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if( localData!=null )
        {
            localData.Name = name;
            localData.AvatarData = avatarData;

            WZLZDataManager.Instance().AccountData.SetUserInfo(localData);
        }

        // Sent even when no local profile exists; cbSetUserInfoDone enters online on success or
        // offline on failure, and transport errors also end offline.
        WZLZServer.SharedServer().SetAccountInfo(name, avatarData, 0, cbSetUserInfoDone, cbNetworkErrorHandler);
    }

    private void cbSetUserInfoDone(IRestfulResult result)
    {
        if (result.IsSuccess)
        {
            enterGameOnline();
        }
        else
        {
            enterGameOffline();
        }
    }
}
