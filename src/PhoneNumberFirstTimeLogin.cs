/*
 * First login keyed by a phone number. InitPhoneNumber stores the number and returns the same
 * object for chaining, so it must run before Login. Login saves a fresh local profile and sends
 * it, and the reply goes to TouristFirstTimeLogin.cbLoginDone, which handles new users.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class PhoneNumberFirstTimeLogin : TouristFirstTimeLogin
{
    private string _phoneNumber = string.Empty;

    public PhoneNumberFirstTimeLogin(LoginSceneController controller)
        : base(controller)
    {

    }

    public PhoneNumberFirstTimeLogin InitPhoneNumber(string number)
    {
        _phoneNumber = number;
        return this;
    }

    public override void Login()
    {
        // first time login
        UserInfo localData = new UserInfo();
        localData.Platform = SNSPlatform.MobilePhoneNumber;
        localData.BindingId = _phoneNumber;
        localData.Name = SystemInfo.deviceName;
        localData.AvatarType = AvatarType.Local;
        localData.AvatarData = WZLZDefine.LocalAvatarDog;

        WZLZDataManager.Instance().AccountData.SetUserInfo(localData);
        login(localData.Platform, localData.BindingId, localData.Name, (int)localData.AvatarType, localData.AvatarData, null);
    }
}
