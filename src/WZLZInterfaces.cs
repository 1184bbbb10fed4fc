using System.Collections.Generic;
using WuZiLianZhu;

/// <summary>
/// Outcome of a server request.
/// </summary>
public interface IRestfulResult
{
	bool IsSuccess { get; set; }
	string strErr { get; set; }
}

/// <summary>
/// One stage record of a player.
/// </summary>
public interface IRestfulStageResult : IRestfulResult
{
	uint PlayerId { get; set; }
	uint BestScore { get; set; }
}

/// <summary>
/// A rank list and the player's own place in it.
/// </summary>
public interface IRestfulRankResult : IRestfulResult
{
	List<UserInfo> RankList { get; set; }
	int OwnRank { get; set; }
}

public interface IRestfulStageRank : IRestfulResult
{
	List<StageInfo> RankList { get; set; }
}

public interface IRestfulFriendResult : IRestfulResult
{
}

/// <summary>
/// Marks the player's game data.
/// </summary>
public interface IRestfulGameData
{
}

/// <summary>
/// A sign-in platform (WeChat, Weibo).
/// </summary>
public interface ISocailNetwork
{
	void Init(SNSInitDone cb);
	void Login(SNSDelegate<ISNSResult> cb);
	void AccountInfo(SNSDelegate<ISNSAccountInfo> cb);
	void FriendList(SNSDelegate<ISNSFriends> cb);
}

/// <summary>
/// Receives the outcome of a purchase.
/// </summary>
public interface wzlzIAPInterface
{
	void SuccessBuy(string productId);
	void FailBuy(string productId, string strMessage);
	void CancleBuy(string productId, string strMessage);
}

namespace WuZiLianZhu
{
	/// <summary>
	/// Outcome of a sign-in platform call.
	/// </summary>
	public interface ISNSResult
	{
		bool IsSuccess { get; set; }
		string strErr { get; set; }
	}

	public interface ISNSAccountInfo : ISNSResult
	{
		string Id { get; set; }
		string Name { get; set; }
		string AvatarUrl { get; set; }
	}

	public interface ISNSFriends : ISNSResult
	{
		List<string> lstFriendsId { get; set; }
		uint totalFriendsCount { get; set; }
	}
}
