// Stand-in for the Android channel plug-in (AndroidChannelPluginManager, AndroidChannel and
// AndroidChannelType, the ACPCallbackString delegate): the channel account of this device. Login
// signs in the device's user (its id and name), Logout, IsLogin, CreateRole and NotifyZone keep that
// state here, Exit quits. Pay answers through its fail callback (nothing is charged here) unless a
// test has set TestPays, then through its success callback with the goods id.
//
// The channel hands its user to the game as the game's own record (WuZiLianZhu.UserInfo, through the
// ACPCallbackUserinfo delegate): as in the Unity project, where the plug-in's scripts build with the
// game's, this file is compiled into the game's assembly (src/Game.csproj), not into Stubs.
using UnityEngine;

public delegate void ACPCallbackString(string msg);

public delegate void ACPCallbackUserinfo(WuZiLianZhu.UserInfo user);

public enum AndroidChannelType
{
	Bilibili,
	Oppo,
	UC,
	UCWDJ,
	Vivo,
}

public static class AndroidChannel
{
	/// <summary>
	/// The channel the build is made for.
	/// </summary>
	public static AndroidChannelType Channel = AndroidChannelType.Bilibili;

	public static AndroidChannelType GetCurrentChannel()
	{
		return Channel;
	}
}

public class AndroidChannelPluginManager
{
	static AndroidChannelPluginManager instance;

	bool isLogin = false;
	string userId;
	string userName;
	string roleId;
	string roleName;

	/// <summary>
	/// Set by tests alone: Pay then succeeds.
	/// </summary>
	public bool TestPays { get; set; }

	public static AndroidChannelPluginManager Instance()
	{
		if (instance == null)
		{
			instance = new AndroidChannelPluginManager();
		}
		return instance;
	}

	/// <summary>
	/// Signs in this device's user and answers with its id and name.
	/// </summary>
	public void Login(ACPCallbackUserinfo cbSuccess, ACPCallbackString cbFail)
	{
		userId = SystemInfo.deviceUniqueIdentifier;
		userName = SystemInfo.deviceName;
		isLogin = true;
		Debug.Log("AndroidChannelPlugin: login " + userId + " (" + userName + ")");
		if (cbSuccess != null)
		{
			WuZiLianZhu.UserInfo user = new WuZiLianZhu.UserInfo();
			user.BindingId = userId;
			user.Name = userName;
			cbSuccess(user);
		}
	}

	public void Logout(ACPCallbackString cbDone)
	{
		string who = userId;
		isLogin = false;
		userId = null;
		userName = null;
		roleId = null;
		roleName = null;
		Debug.Log("AndroidChannelPlugin: logout " + who);
		if (cbDone != null)
		{
			cbDone("logout " + who);
		}
	}

	public bool IsLogin()
	{
		return isLogin;
	}

	/// <summary>
	/// The channel's exit: quits the application.
	/// </summary>
	public void Exit()
	{
		Debug.Log("AndroidChannelPlugin: exit");
		Application.Quit();
	}

	public void CreateRole(string roleId, string roleName)
	{
		this.roleId = roleId;
		this.roleName = roleName;
		Debug.Log("AndroidChannelPlugin: role " + roleId + " (" + roleName + ") created for " + userId);
	}

	public void NotifyZone(string roleId, string roleName)
	{
		this.roleId = roleId;
		this.roleName = roleName;
		Debug.Log("AndroidChannelPlugin: role " + roleId + " (" + roleName + ") entered the zone");
	}

	/// <summary>
	/// Pays price (in cents) for the goods: nothing is charged here, so it answers unpaid through
	/// cbFail, unless a test has set TestPays; then it answers cbSuccess with the goods id.
	/// </summary>
	public void Pay(int price, string goodsId, string goodsName, string goodsDesc,
		ACPCallbackString cbSuccess, ACPCallbackString cbFail, ACPCallbackString cbCancel)
	{
		Debug.Log("AndroidChannelPlugin: pay " + price + " for " + goodsId + " (" + goodsName + ")");
		if (TestPays)
		{
			if (cbSuccess != null)
			{
				cbSuccess(goodsId);
			}
		}
		else if (cbFail != null)
		{
			cbFail("payment is not available");
		}
	}
}
