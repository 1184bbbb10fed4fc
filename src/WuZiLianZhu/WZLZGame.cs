using UnityEngine;
using System.Collections.Generic;
using System;
using KGFUtils;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

#pragma warning disable 168

/// <summary>
/// Holds a single shared instance in a public static field, but nothing here ever creates one.
/// </summary>
public class WZLZServer_Backup
{
    public WZLZServer_Backup()
    {
    }

    /// <summary>
    /// Returns mInst unchanged and never constructs an instance, so callers get null until some
    /// other code assigns mInst.
    /// </summary>
    public static WZLZServer_Backup SharedServer()
    {
        return mInst;
    }

    /// <summary>
    /// Public, so any code can replace or clear the shared instance at any time.
    /// </summary>
    public static WZLZServer_Backup mInst = null;
}
namespace WuZiLianZhu
{
	/// <summary>
	/// Several collections, such as GameItem, GameTool, StageRecord, Achievements and HasSkin, are
	/// carried as single strings rather than typed lists.
	/// </summary>
	public class BasicGameData : IRestfulGameData, IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		
		public string UserId {get; set;}
		public string UserName {get; set;}
		public int AvatarType {get; set;}
		public string AvatarData {get; set;}
		public uint Gold {get; set;}
		public uint Gem {get; set;}
		public uint Level {get; set;}	
		public uint Exp {get; set;}		
		public uint LastStageId {get; set;}		
		public uint Stamina {get; set;}		
		public uint StaminaMax {get; set;}		
		public string GameItem {get; set;}
		public string GameTool {get; set;}
		public string StageRecord {get; set;}
		public string ResearchLabItem{ get; set;}
		public string InGuild { get; set; }
		public int 	  GuildId { get; set; }
		public long   ServerTime { get; set; }
		public string StartRecoverTime { get; set; }
		public string Achievements { get; set; }
		public string HasSkin { get; set; }
		public int CrtSkin { get; set; }
		public int Star { get; set; }
		public int Rainbow { get; set; }
		public int Wing { get; set; }
		public string DeviceId { get; set; }
		public string DeciceName { get; set; }
	}
	
	/// <summary>
	/// Adds login-only details to the profile: the new-user flag, the last login time, the friend
	/// list and endless-mode best scores.
	/// </summary>
	public class LoginToWZLZServerResult : BasicGameData
	{
		public bool IsNewUser { get; set; }
        public long LastLoginTime { get; set; }
		public List<UserInfo> LstFriends { get; set; }
		public List<int> LstEndelessBestScore { get; set; }
	}
	
	public class SyncToServerInfo : BasicGameData
	{
		/// <summary>
		/// The new modifier hides the base class's string StageRecord. Code that reads this object
		/// through a BasicGameData reference sees the string property, not this list, so both can
		/// hold different values.
		/// </summary>
		public new List<IRestfulStageResult> StageRecord {get; set;}
	}
	
	/// <summary>
	/// Mixes public fields (Code, Time, Star and the rest) with the interface's IsSuccess and
	/// strErr properties.
	/// </summary>
	public class BindingSNSResult : IRestfulResult
	{
		public int Code;
		public long Time;
		public int Star;
		public int Rainbow;
		public int Wing;
		public int LastStageId;
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
	}
	
    public class SearchAccountResult : IRestfulResult
    {
        public UserInfo User;
        public bool IsSuccess { get; set; }
        public string strErr { get; set; }
    }

    public class RestfulResult : IRestfulResult
	{
        public RestfulResult() { }
        public bool IsSuccess {get; set;}
		public string strErr {get; set;}
	}
	
	public class StageResult : IRestfulResult
	{
		public StageResult() { }
        public bool IsSuccess {get; set;}
		public string strErr {get; set;}
	}

	public class MailResult : IRestfulResult
	{
		public MailResult() { }
        public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<MailItemStruct> MailList { get; set; }
	}
	
	public class SignResult : IRestfulResult
	{
		public SignResult() { }
        public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public int firstMonthSign {get; set;}
		public int todaySign {get; set;}
		public int totalNum {get; set;}
		public int signNum {get; set;}
	}
	
	/// <summary>
	/// Carries a numeric ReturnCode beside IsSuccess, so a reply can report a specific outcome as
	/// well as plain success or failure.
	/// </summary>
	public class GiftCodeResult : IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public int ReturnCode {get; set;}
        public string strErr { get; set; }
		public string strName {get; set;}
		public int GiftNumber {get; set;}
		public string StrReward {get; set;}
	}
	/// <summary>
	/// Adds identifiers, the star count and the best score to StageInfo. Because it derives from
	/// StageInfo, it can go straight into StageRank.RankList.
	/// </summary>
	public class PlayerStageInfo : StageInfo
	{
        public UInt32 Id { get; set; }
        public UInt32 StageId { get; set; }
        public UInt32 PlayerId { get; set; }
        public UInt32 Star { get; set; }
        public UInt32 BestScore { get; set; }
	}

	/// <summary>
	/// RankList is typed as the StageInfo base, so it can hold PlayerStageInfo entries or any other
	/// StageInfo subtype.
	/// </summary>
	public class StageRank : IRestfulStageRank, IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<StageInfo> RankList {get; set;}
	}

	/// <summary>
	/// OwnRank reports the player's own position separately from the returned RankList.
	/// </summary>
	public class RankResult : IRestfulRankResult, IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<UserInfo> RankList {get; set;}
		public int OwnRank { get; set; }
	}

	/// <summary>
	/// Has the same per-stage fields as PlayerStageInfo plus the Hard and SuperHard flags. It comes
	/// in through the result interfaces rather than StageInfo.
	/// </summary>
	public class PlayerStageResult : IRestfulStageResult, IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
        public UInt32 Id { get; set; }
        public UInt32 StageId { get; set; }
        public UInt32 PlayerId { get; set; }
        public UInt32 Star { get; set; }
        public UInt32 BestScore { get; set; }
        public bool Hard { get; set; }
        public bool SuperHard { get; set; }
	}

	public class FriendResult : IRestfulFriendResult, IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<uint> IdList {get; set;}
	}
	
	public class GetFriendResult : IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<FriendItemStruct> LstFriendData {get; set;}
	}
	
	public class EndlessRankResult : IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<EndlessRankStruct> LstRankData {get; set;}
	}
	
	public class SetEndlessScoreResult : IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public int OwnRank { get; set; }
	}
	
	public class GetFriendRequestResult : IRestfulResult
	{
		public bool IsSuccess {get; set;}
		public string strErr {get; set;}
		public List<UserInfo> LstFriendData {get; set;}
	}
	
	public class GuildResult : IRestfulResult
	{
		public bool IsSuccess { get; set; }
		public string strErr { get; set; }
		/// <summary>
		/// The guild reply also returns allGameData as one string beside the guild status and id.
		/// </summary>
		public string inGuild { get; set; }
		public int guildId { get; set; }
        public string allGameData { get; set; }
    }

    public class LastCollectTime : IRestfulResult
    {
        public bool IsSuccess { get; set; }
        public string strErr { get; set; }
        public long lastCollectTime { get; set; }
    }

    public class Announcement : IRestfulResult
    {
        public bool IsSuccess { get; set; }
        public string strErr { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// A plain element type that does not implement IRestfulResult. It is used only inside
    /// FriendsMailListResult.lstFriendMail.
    /// </summary>
    public class FriendMail
    {
        public int Id;
        public int Type;
        public int PlayerId;
        public string Username;
        public string Avatar;
        public int AvatarType;
        public int CrtSkin;
        public int Stamina;
    }

    public class FriendsMailListResult : IRestfulResult
    {
        public bool IsSuccess { get; set; }
        public string strErr { get; set; }
        /// <summary>
        /// A public field rather than a property, unlike the list members of the other reply
        /// classes.
        /// </summary>
        public List<FriendMail> lstFriendMail;
    }
}
