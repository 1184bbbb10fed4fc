using UnityEngine;
using WuZiLianZhu;

/// <summary>
/// Answer of a server request, with the parsed result.
/// </summary>
public delegate void RestfulDelegate<T>(T result);

/// <summary>
/// Failure of a server request; retry resends it with the same answer handler.
/// </summary>
public delegate void RestfulApiErrorHandler(WZLZRestfulApiErrorType errorType, int errorCode, string url, string data,
	NorvaLin.TTPTools.commonCallbackString retry, HTTPType httpType);

public delegate void SpriteTileAnimateDelegate(SpriteTile sprite);

public delegate void SpriteClickDelegate(GameObject go);

public delegate void FlyToCompleteDelegate(GameObject go);

public delegate void OnFriendItemCbDelegate(ItemInFriend item);

public delegate void cbItemInWareHouseClick(ItemInWareHouse item);

public delegate void AddToolsClickDelegate(GameToolBase tool);

public delegate void ButtonStageClickDelegate(int stageId);

/// <summary>
/// Research lab item buttons; the argument is the item's tool id.
/// </summary>
public delegate void OnResearchClickDelegate(int toolsId);

public delegate void OnSkipClickDelegate(int toolsId);

public delegate void OnFinishClickDelegate(int toolsId);

public delegate void OnShowInfoClickDelegate(int toolsId, Vector3 pos);

/// <summary>
/// Starts the purchase of a product; cbSuccess runs once it is paid.
/// </summary>
public delegate void IAPBuyProductCallback(string productId, NorvaLin.TTPTools.commonCallback cbSuccess);

/// <summary>
/// Name and avatar data chosen for a new player.
/// </summary>
public delegate void SetUserInfoHandler(string name, string avatarData);

namespace WuZiLianZhu
{
	/// <summary>
	/// Answer of a sign-in platform call.
	/// </summary>
	public delegate void SNSDelegate<T>(T result);

	public delegate void SNSInitDone();

	/// <summary>
	/// NGUI press (true) and release (false) on a board sprite.
	/// </summary>
	public delegate void SpritePressDelegate(GameObject go, bool pressed);

	public delegate void SpriteDragDelegate(GameObject go, Vector2 delta);
}
