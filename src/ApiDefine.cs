/*
 * Holds the client's server addresses as static strings, each built by appending a fixed route to
 * a selectable base url. C# runs static field initializers top to bottom, so url takes TestUrl
 * first and every derived field below starts from the test base. SetOfficialUrl and SetTestUrl
 * swap the base and then call ResetUrl, which rebuilds the derived strings. Each string is built
 * once, so changing url by itself leaves the derived fields on the old base. Callers read the
 * fields directly after any switch.
 */
using UnityEngine;

public class ApiDefine
{
   	public static string strIP = "http://203.0.113.58:8888/";//内网
    /// <summary>
    /// The three index.php bases have no trailing slash, so every route appended to them starts
    /// with its own slash.
    /// </summary>
    public static string LocalUrl = "http://localhost:8888/wzlzserver/wzlz/index.php";
	public static string TestUrl = "http://203.0.113.138:443/wzlz/index.php";
    public static string OfficialUrl = "http://203.0.113.128/wzlzserver/wzlz/index.php";
    public static string StageConfigUrl = "http://203.0.113.20/stageconfig/stageconfig/";

    /// <summary>
    /// Must stay below TestUrl and above the derived fields, because static initializers run in
    /// textual order. If it moved below them, they would be built while url is still null, and
    /// concatenating null yields just the path: LoginUrl would become "/ApiV3/account/login".
    /// </summary>
    public static string url = TestUrl;

    /// <summary>
    /// ResetUrl has to run after the assignment because the derived fields copy url only when they
    /// are built. Example: afterwards LoginUrl is OfficialUrl followed by /ApiV3/account/login.
    /// </summary>
    public static void SetOfficialUrl()
    {
        url = OfficialUrl;

        ResetUrl();
    }

    /// <summary>
    /// Restores the base that url starts with and rebuilds every derived address the same way.
    /// </summary>
    public static void SetTestUrl()
    {
        url = TestUrl;

        ResetUrl();
    }

    /// <summary>
    /// Reassigns each derived field from the current url, using the same route as that field's
    /// declaration below. A new endpoint must be added both here and as a field; if it is only
    /// declared, it keeps the test base after SetOfficialUrl. Calling this repeatedly gives the
    /// same strings, since each is rebuilt from url rather than appended to. The order of the
    /// assignments does not matter, because each one reads only url.
    /// </summary>
    public static void ResetUrl()
    {
        LoginUrl = url + "/ApiV3/account/login";
        // Holds the bare base with no route appended.
        LoginUrlFake = url;
        UrlBindingUrl = url + "/ApiV3/account/bindingSNS";
        UrlSetCoverData = url + "/ApiV3/account/setCoverData";
        UrlSetSkin = url + "/ApiV3/GameLogic/setSkin";
        UrlSetAccontInfo = url + "/ApiV3/account/setAccountInfo";
        UrlSyncToServer = url + "/ApiV3/account/syncToServer";
        UrlSetGuildData = url + "/ApiV3/guild/setGuildData";
        UrlGetGuildData = url + "/ApiV3/guild/getGuildData";
        UrlSetAchievement = url + "/ApiV3/GameLogic/setAchievement";
        UrlGetLastCollectTime = url + "/ApiV3/gameLogic/getPlayerLastCollectTime";
        
        UrlGetAnnouncement = url + "/ApiV3/Announcement/getAnnouncement";

        UrlSetPlayerStamina = url + "/ApiV3/GameLogic/setStamina";
        UrlBuyStamina = url + "/ApiV3/GameLogic/buyStamina";
        UrlConsumeStamina = url + "/ApiV3/GameLogic/cosumeStamina";
        UrlSetStaminaFull = url + "/apiV3/GameLogic/setStaminaFull";

        UrlSetGold = url + "/ApiV3/GameLogic/setPlayerGold";
        UrlSetPlayerGem = url + "/ApiV3/GameLogic/setPlayerGem";
        UrlSetPlayerGameItem = url + "/ApiV3/gameLogic/setPlayerGameItem";
        
        UrlSetPlayerLastCollectTime = url + "/ApiV3/gameLogic/setPlayerLastCollectTime";
        UrlSetPlayerLastStageId = url + "/ApiV3/gameLogic/setPlayerLastStageId";
        UrlSetResearchLabItem = url + "/ApiV3/gameLogic/setLabItem";

        UrlResetNewGameData = url + "/ApiV3/gameLogic/resetGameData";

        // Some routes, such as this charge route and the building and stage-data routes, sit under
        // /api/ rather than /ApiV3/, so both prefixes appear under the same base.
        UrlAddCharge = url + "/api/Charge/addCharge";

        UrlSendFriendRequest = url + "/ApiV3/friends/sendFriendRequest";
        UrlGetFriendRequestList = url + "/ApiV3/friends/getFriendRequestList";
        UrlApproveFriendRequest = url + "/ApiV3/friends/approveFriendRequest";
        UrlGetFriendList = url + "/ApiV3/friends/getFriendList";
        UrlGetMyFriendRequestList = url + "/ApiV3/friends/getMyFriendRequestList";
        UrlRemoveFriend = url + "/ApiV3/friends/removeFriend";
        UrlDeclineAddFriendRequest = url + "/ApiV3/friends/declineFriendRequest";
        UrlSendFriendStamina = url + "/ApiV3/friends/sendStamina";
        UrlRecieveFriendStamina = url + "/ApiV3/Friends/receiveFriendStamina";
        UrlGetFriendMailList = url + "/ApiV3/Friends/getFriendsMailList";
        UrlSearchAccountById = url + "/ApiV3/account/searchAccountById";

        getBuildingDataByIdUrl = url + "/api/building/getBuildingDataById";
        getBuildingDataByPlayerIdAndTypeUrl = url + "/api/building/getBuildingDataByPlayerIdAndType";

        UrlGetAllStageData = url + "/api/stage/getLocalStageData";
        UrlAddNewStageData = url + "/ApiV3/stage/addNewStageData";
        UrlUpdateStageData = url + "/ApiV3/stage/updateStageData";
        UrlgetStageRank = url + "/ApiV3/stage/getStageRank";
        UrlgetStageRankWithFriends = url + "/ApiV3/stage/getStageRankWithFriends";
        UrlGetRank = url + "/ApiV3/stage/getRank";
        UrlGetStageData = url + "/api/stage/getStageData";

        UrlSetStageLog = url + "/ApiV3/stageLog/addNewStageLog";
        // Assigned a complete literal address instead of being built from url, so it stays the
        // same after either switch.
        UrlYiJiePaySyncUrl = "http://203.0.113.128/wzlzserver/wzlz/index.php/ApiV3/Charge/sdkValid";

        UrlGetMailList = url + "/ApiV3/Mail/getMailList";
        UrlUpdateMailStatus = url + "/ApiV3/Mail/updateMailStatus";
        UrlSignDays = url + "/ApiV3/SignDays/signDays";
        UrlGetSignInfo = url + "/ApiV3/SignDays/getSignInfo";
        UrlResignInfo = url + "/ApiV3/SignDays/resignInfo";

        UrlGiftCode = url + "/ApiV3/GameLogic/GiftCode";
        UrlGetRandomFriends = url + "/ApiV3/Friends/getRecommendFriends";
        UrlSendMultiRequests = url + "/ApiV3/Friends/sendMultiRequests";
        UrlApproveAllRequest = url + "/ApiV3/Friends/approveAllRequest";
        UrlReceiveAllStamina = url + "/ApiV3/Friends/receiveAllStamina";
        UrlGetEndlessRank = url + "/ApiV3/stage/getEndlessStageRank";
        UrlSetEndlessStageRecord = url + "/ApiV3/stage/setEndlessStageRecord";
    }

    /// <summary>
    /// These are the load-time values of the derived fields; they match what ResetUrl writes and
    /// are computed from TestUrl when the class is first initialized.
    /// </summary>
    public static string LoginUrl = url + "/ApiV3/account/login";

    public static string LoginUrlFake = url;

    public static string UrlBindingUrl = url + "/ApiV3/account/bindingSNS";
    public static string UrlSetCoverData = url + "/ApiV3/account/setCoverData";
    public static string UrlSetSkin = url + "/ApiV3/GameLogic/setSkin";
    public static string UrlSetAccontInfo = url + "/ApiV3/account/setAccountInfo";
    public static string UrlSyncToServer = url + "/ApiV3/account/syncToServer";

    public static string UrlSetGuildData = url + "/ApiV3/guild/setGuildData";
    public static string UrlGetGuildData = url + "/ApiV3/guild/getGuildData";

    public static string UrlSetAchievement = url + "/ApiV3/GameLogic/setAchievement";
    public static string UrlGetLastCollectTime = url + "/ApiV3/gameLogic/getPlayerLastCollectTime";

    public static string UrlGetAnnouncement = url + "/ApiV3/Announcement/getAnnouncement";

    public static string UrlSetPlayerStamina = url + "/ApiV3/GameLogic/setStamina";
    public static string UrlBuyStamina = url + "/ApiV3/GameLogic/buyStamina";
    public static string UrlConsumeStamina = url + "/ApiV3/GameLogic/cosumeStamina";
    public static string UrlSetStaminaFull = url + "/apiV3/GameLogic/setStaminaFull";
    

    public static string UrlSetGold = url + "/ApiV3/GameLogic/setPlayerGold";
    public static string UrlSetPlayerGem = url + "/ApiV3/GameLogic/setPlayerGem";
    public static string UrlSetPlayerGameItem = url + "/ApiV3/gameLogic/setPlayerGameItem";
    

    public static string UrlSetPlayerLastCollectTime = url + "/ApiV3/gameLogic/setPlayerLastCollectTime";
    public static string UrlSetPlayerLastStageId = url + "/ApiV3/gameLogic/setPlayerLastStageId";
    public static string UrlSetResearchLabItem = url + "/ApiV3/gameLogic/setLabItem";


    public static string UrlResetNewGameData = url + "/ApiV3/gameLogic/resetGameData";


    public static string UrlAddCharge = url + "/api/Charge/addCharge";
    public static string UrlGiftCode = url + "/ApiV3/GameLogic/GiftCode";

    public static string UrlGetMailList = url + "/ApiV3/Mail/getMailList";
    public static string UrlUpdateMailStatus = url + "/ApiV3/Mail/updateMailStatus";
    public static string UrlSignDays = url + "/ApiV3/SignDays/signDays";
    public static string UrlGetSignInfo = url + "/ApiV3/SignDays/getSignInfo";
    public static string UrlResignInfo = url + "/ApiV3/SignDays/resignInfo";

    public static string UrlSendFriendRequest = url + "/ApiV3/friends/sendFriendRequest";
    public static string UrlGetFriendRequestList = url + "/ApiV3/friends/getFriendRequestList";
    public static string UrlApproveFriendRequest = url + "/ApiV3/friends/approveFriendRequest";
    public static string UrlGetFriendList = url + "/ApiV3/friends/getFriendList";
    public static string UrlGetMyFriendRequestList = url + "/ApiV3/friends/getMyFriendRequestList";
    public static string UrlRemoveFriend = url + "/ApiV3/friends/removeFriend";
    public static string UrlDeclineAddFriendRequest = url + "/ApiV3/friends/declineFriendRequest";
    public static string UrlSendFriendStamina = url + "/ApiV3/friends/sendStamina";
    public static string UrlRecieveFriendStamina = url + "/ApiV3/Friends/receiveFriendStamina";
    public static string UrlGetFriendMailList = url + "/ApiV3/Friends/getFriendsMailList";
    public static string UrlSearchAccountById = url + "/ApiV3/account/searchAccountById";
    public static string UrlGetRandomFriends = url + "/ApiV3/Friends/getRecommendFriends";
    public static string UrlSendMultiRequests = url + "/ApiV3/Friends/sendMultiRequests";
    public static string UrlApproveAllRequest = url + "/ApiV3/Friends/approveAllRequest";
    public static string UrlReceiveAllStamina = url + "/ApiV3/Friends/receiveAllStamina";

    public static string getBuildingDataByIdUrl = url + "/api/building/getBuildingDataById";
    public static string getBuildingDataByPlayerIdAndTypeUrl = url + "/api/building/getBuildingDataByPlayerIdAndType";

    /// <summary>
    /// UrlGetAllStageData points at the getLocalStageData route, not at a route named after the
    /// field.
    /// </summary>
    public static string UrlGetAllStageData = url + "/api/stage/getLocalStageData";
    public static string UrlAddNewStageData = url + "/ApiV3/stage/addNewStageData";
    public static string UrlUpdateStageData = url + "/ApiV3/stage/updateStageData";
    public static string UrlgetStageRank = url + "/ApiV3/stage/getStageRank";
    public static string UrlgetStageRankWithFriends = url + "/ApiV3/stage/getStageRankWithFriends";
    public static string UrlGetRank = url + "/ApiV3/stage/getRank";
    /// <summary>
    /// The endless-rank and endless-record fields sit among the stage routes here but are assigned
    /// last in ResetUrl; their position has no effect on their values.
    /// </summary>
    public static string UrlGetEndlessRank = url + "/ApiV3/stage/getEndlessStageRank";
    public static string UrlSetEndlessStageRecord = url + "/ApiV3/stage/setEndlessStageRecord";
    public static string UrlGetStageData = url + "/api/stage/getStageData";

    public static string UrlSetStageLog = url + "/ApiV3/stageLog/addNewStageLog";
    /// <summary>
    /// return sdkValid
    /// </summary>
    public static string UrlYiJiePaySyncUrl = "http://203.0.113.128/wzlzserver/wzlz/index.php/ApiV3/Charge/sdkValid";

}
