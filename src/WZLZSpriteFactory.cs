/*
 * Central store of prefab, font and atlas references that other code reaches through the shared
 * instance published in Awake. Each Create method instantiates one prefab as a child of the
 * caller's parent with NGUITools.AddChild. Most of the dialog ones then move it to a fixed
 * negative local z, from -100 for the hard-unlock dialog to -1000 for alerts, the click block and
 * achievement notices. Methods that set no position leave placement to the caller, and any further
 * setup of the returned object is the caller's.
 */
using UnityEngine;

public class WZLZSpriteFactory : MonoBehaviour
{
	/// <summary>
	/// Public GameObject fields are serialized by Unity, so these references are filled in the
	/// scene rather than in code; each Create method needs its own prefab field set before it is
	/// called.
	/// </summary>
	public UnityEngine.GameObject prefabSpriteTile;
	public UnityEngine.GameObject prefabBallTile;		 // 球体的预制
	public UnityEngine.GameObject prefabBallTileDB;		 // 球体的预制 DOTWEEN
    public UnityEngine.GameObject prefabBomb;

	public UnityEngine.GameObject prefabSpaceBomb;		//空间炸弹
	
	public UnityEngine.GameObject prefabStickGrenade;	//黏性炸弹
	
	public UnityEngine.GameObject prefabJellyTile;		 // 果冻的预制

	public UnityEngine.GameObject prefabWall;			// 墙的预制
	
	public UnityEngine.GameObject prefabCoveredTile;
	public UnityEngine.GameObject prefabAnyBall;		

	public UnityEngine.GameObject prefabBombEffect;
	public UnityEngine.GameObject prefabBoomEffect;
	public UnityEngine.GameObject prefabQuestFlashEffect;
	
	public UnityEngine.GameObject prefabFogEffect;		 // 战争迷雾效果

	public UnityEngine.GameObject prefabStickGrenadeAtk;
	public UnityEngine.GameObject prefabStickGrenadeAtkEffect;

	//道具
	public UnityEngine.GameObject prefabBigHammer;
	public UnityEngine.GameObject prefabRocketEffect;
	public UnityEngine.GameObject prefabFlashRocketEffect;
	public UnityEngine.GameObject prefabBlowEffect;
	public UnityEngine.GameObject prefabTrailEffect;
	public UnityEngine.GameObject prefabStraightPathEffect;
	public UnityEngine.GameObject prefabHalfStartPathEffect;
	public UnityEngine.GameObject prefabHalfEndPathEffect;
	public UnityEngine.GameObject prefabCurvePathEffect;	
	public UnityEngine.GameObject prefabPathEffect;
	public UnityEngine.GameObject prefabFallEffect;
	/// <summary>
	/// Fade effects are kept per ball colour and for rainbow, wall and jelly; nothing in this class
	/// chooses among them.
	/// </summary>
	public UnityEngine.GameObject prefabFadeEffect_RedBall;
	public UnityEngine.GameObject prefabFadeEffect_BlueBall;
	public UnityEngine.GameObject prefabFadeEffect_YellowBall;
	public UnityEngine.GameObject prefabFadeEffect_GreenBall;
	public UnityEngine.GameObject prefabFadeEffect_NavyBall;
	public UnityEngine.GameObject prefabFadeEffect_PurpleBall;
	public UnityEngine.GameObject prefabFadeEffect_PinkBall;
	public UnityEngine.GameObject prefabFadeEffect_Rainbow;
	public UnityEngine.GameObject prefabFadeEffect_Wall;
	public UnityEngine.GameObject prefabFadeEffect_Jelly;
	
	public UnityEngine.GameObject prefabHourglassScreenEffect;
	
	// 特殊地块
	public UnityEngine.GameObject prefabLivingTile;		 // 会动的地块的预制
	public UnityEngine.GameObject prefabBigGuy;
    public UnityEngine.GameObject prefabInkBottle;
    public UnityEngine.GameObject prefabInk;
    public UnityEngine.GameObject prefabWindmill;
	
	// 传送带
	public UnityEngine.GameObject prefabConveyorTile;		// 传送带的预制
	
	//关卡2相关道具
	public UnityEngine.GameObject prefabClapBoard;
	public UnityEngine.GameObject prefabGateway;
	public UnityEngine.GameObject prefabSpecialTileBox;
	public UnityEngine.GameObject prefabBoardEdge;
	
	//关卡3候补道具
	public UnityEngine.GameObject prefabHammer;
	public UnityEngine.GameObject prefabWand;
	public UnityEngine.GameObject prefabChainBomb;
	public UnityEngine.GameObject prefabGlass;
	public UnityEngine.GameObject prefabCrossBomb;
	public UnityEngine.GameObject prefabChangePlace;
	public UnityEngine.GameObject prefabBigBang;
	public UnityEngine.GameObject prefabTimeMachine;
	
	//特殊元素道具
	public UnityEngine.GameObject prefabStopper;

	public UnityEngine.GameObject prefabSpriteMapTile;
	public UnityEngine.GameObject prefabSpriteTownHall;

	public UnityEngine.GameObject prefabSpriteTownHall3D;
	
	public UnityEngine.GameObject prefabSpriteStageCenter;			 //关卡中心模型
	public UnityEngine.GameObject prefabSpriteStageCenter3D;			 //关卡中心3D模型
	public UnityEngine.GameObject prefabGoldMine3D;
	public UnityEngine.GameObject prefabStaminaRooom3D;
	public UnityEngine.GameObject prefabWareHouse3D;
	public UnityEngine.GameObject prefabAdHouse3D;
	public UnityEngine.GameObject prefabAchievementIsland3D;
	public UnityEngine.GameObject prefabRankCenter3D;
	public UnityEngine.GameObject prefabResearchLab3D;
	public UnityEngine.GameObject prefabEntrance3D;
	public UnityEngine.GameObject prefabPostOffice3D;												
	public UnityEngine.GameObject prefabSpreteBuildingCommon;
	
	public UnityEngine.GameObject prefabMainPlayerAvatar;
	public UnityEngine.GameObject prefabPlayerAvatar;
	public UnityEngine.GameObject prefabWebAvatar;

	public UnityEngine.GameObject prefabSpriteResourceIcon;
	
	public UnityEngine.GameObject prefabDialogAlert;
	public UnityEngine.GameObject prefabDialogRewardPanel;						//资源奖励面板
	public UnityEngine.GameObject prefabLevelUp;
	public UnityEngine.GameObject prefabScoreLightEffect;
	public UnityEngine.GameObject prefabLevelCurrentEffect;
	public UnityEngine.GameObject prefabClickDisable;
	
	public UnityEngine.GameObject prefabTutorial01;
	public UnityEngine.GameObject prefabDialogOpenBox;
	public UnityEngine.GameObject prefabDialogGuide;							//引导页的预置
	public UnityEngine.GameObject prefabDialogGameGuide;
	public UnityEngine.GameObject prefabDialogHelp;							//关于游戏的预置
	public UnityEngine.GameObject prefabPopResource;							//资源加减动画的预置
	public UnityEngine.GameObject prefabDialogPrologue;				//序章的预制	
	public UnityEngine.GameObject prefabDialogStageStart;							//关卡开始对话框
	public UnityEngine.GameObject prefabDialogBranchStart;							//支线开始对话框
	public UnityEngine.GameObject prefabDialogNewBranchStart;	//新支线开始对话框
	public UnityEngine.GameObject prefabDialogStageCondition;							//关卡开始对话框
	public UnityEngine.GameObject prefabDialogStageConditionNew;							//新关卡开始对话框
	public UnityEngine.GameObject prefabDialogWareHouse;				//仓库UI预置
	public UnityEngine.GameObject prefabDialogSkin;							//皮肤界面
	public UnityEngine.GameObject prefabDialogResearchLab;			//研发所
	public UnityEngine.GameObject prefabDialogAchievement;			//成就
	public UnityEngine.GameObject prefabDialogEndlessModeStart;		//无限模式关卡开始对话框
	public UnityEngine.GameObject prefabDialogAddTools;						//增加道具的对话框
	public UnityEngine.GameObject prefabDialogGoChargeGem;
	public UnityEngine.GameObject prefabDialogChargeable;
	public UnityEngine.GameObject prefabDialogFillSkill;
	public UnityEngine.GameObject prefabDialogLoadingHelp;					//显示加载帮助信息
	public UnityEngine.GameObject prefabDialogConnectGuide;
	public UnityEngine.GameObject prefabDialogHardUnlock;
	public UnityEngine.GameObject prefabDialogBuyStamina;			//购买体力对话框
	public UnityEngine.GameObject prefabDialogRankList;				//排行列表
	public UnityEngine.GameObject prefabDialogPlayerInfo;			//玩家信息
	public UnityEngine.GameObject prefabDialogNotice;						//公告牌对话框
	public UnityEngine.GameObject prefabDialogPreviewStage;			//关卡预览对话框
	public UnityEngine.GameObject prefabDialgMessage;						//消息框
	public UnityEngine.GameObject prefabDialgShop;							//商城对话框
	public UnityEngine.GameObject prefabDialgBuyInfo;						//购买对话框
	public UnityEngine.GameObject prefabDialogBuySkilll;					//购买技能对话框
	public UnityEngine.GameObject prefabDialogUnLockTools;					//解锁道具对话框
	public UnityEngine.GameObject prefabDialogNoSpace;						//资源不足对话框
	public UnityEngine.GameObject prefabDialogCheckIn;
	public UnityEngine.GameObject prefabDialogRedeemCode;					//兑换码对话框
	public UnityEngine.GameObject prefabDialogSpeak;						//人物对话框
	
	public UnityEngine.GameObject prefabAtlasNumber;
	
	// 成就系统相关
	public UnityEngine.GameObject prefabDialogAchievemenInform;
	public UnityEngine.GameObject prefabDialogAchievementComplete;
	public UnityEngine.GameObject prefabDialogMail;
	public UnityEngine.GameObject prefabDialogFriend;						// 好友列表对话框预置
	public UnityEngine.GameObject prefabDialogAddFriend;					// 添加好友对话框预置
	public UnityEngine.GameObject prefabDialogPassFriend;				 // 过关好友对话框预置
	public UnityEngine.GameObject prefabDialogRecommendFriend;				// 推荐好友对话框预置
	public UnityEngine.GameObject prefabDialogConfirm;				// 确认删除好友对话框预置
	public UnityEngine.GameObject prefabDialogRankUp;				// 晋升对话框预置
	public UnityEngine.GameObject prefabDialogEndlessMode;			// 无限模式对话框预置
	public UnityEngine.GameObject prefabDialogEndlessStageStart;	 // 无限模式关卡开始对话框预置
	
	public Font trueTypeFont;
	public UIFont WZLZFontSiYuanHeiTi;
	public UIFont WZLZFontChsHKHB;
	
	// 棋盘皮肤
	public UnityEngine.GameObject GoAtlasBoardSkinDefault;
	public UnityEngine.GameObject GoAtlasBoardSkinPink;
	public UnityEngine.GameObject GoAtlasBoardSkinGreen;
	public UnityEngine.GameObject GoAtlasBoardSkinDark;
	public UnityEngine.GameObject GoAtlasBoardSkinBlack;
	public UnityEngine.GameObject GoAtlasBoardSkinGray;
	public UnityEngine.GameObject GoAtlasBoardSkin5;
	public UnityEngine.GameObject GoAtlasBoardSkin6;
	public UnityEngine.GameObject GoAtlasBoardSkin7;
	public UnityEngine.GameObject GoAtlasBoardSkin8;
	public UnityEngine.GameObject GoAtlasBoardSkin9;
	public UnityEngine.GameObject GoAtlasBoardSkin10;
	public UnityEngine.GameObject GoAtlasBoardSkin11;
	public UnityEngine.GameObject GoAtlasBoardSkin12;
	public UnityEngine.GameObject GoAtlasBoardSkin13;
	public UnityEngine.GameObject GoAtlasBoardSkin14;
	public UnityEngine.GameObject GoAtlasBoardSkin15;
	public UnityEngine.GameObject GoAtlasBoardSkin16;
	public UnityEngine.GameObject GoAtlasBoardSkin17;
	public UnityEngine.GameObject GoAtlasBoardSkin18;
	public UnityEngine.GameObject GoAtlasBoardSkin19;
	public UnityEngine.GameObject GoAtlasBoardSkin20;
	public UnityEngine.GameObject GoAtlasBoardSkin21;
	public UnityEngine.GameObject GoAtlasBoardSkin22;
	public UnityEngine.GameObject GoAtlasBoardSkin23;
	public UnityEngine.GameObject GoAtlasBoardSkin24;
	public UnityEngine.GameObject GoAtlasBoardSkin25;
	public UnityEngine.GameObject GoAtlasBoardSkin26;
	public UnityEngine.GameObject GoBoardSkinDefault;
	
	public UIAtlas UIAtlasWZLZ;
	public UIAtlas UIAtlasCommon;
	public UIAtlas UIAtlasElement;
	
	/// <summary>
	/// Set in Awake; the last factory to wake replaces it, and it is null until then.
	/// </summary>
	public static WZLZSpriteFactory mInst = null;

	public static WZLZSpriteFactory sharedPrefabManager()
	{
		// Returns mInst as it stands, so calls made before Awake get null.
		return mInst;
	}

	void Awake()
	{
		mInst = this;
	}

	public UnityEngine.GameObject CreatePlayerAvatar(UnityEngine.GameObject parent)
	{
		// Uses prefabWebAvatar rather than prefabPlayerAvatar or prefabMainPlayerAvatar; AddChild
		// parents it, resets its local transform and gives it the parent's layer, and no position
		// is set afterwards.
		UnityEngine.GameObject go = NGUITools.AddChild(parent, prefabWebAvatar);
		return go;
	}

	public UnityEngine.GameObject CreateBuildingCommon(UnityEngine.GameObject parent)
	{
		// No position is set, so the building stays at the parent's origin until the caller moves
		// it.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabSpreteBuildingCommon);
		return go;
	}

	// 资源图标预制
	public UnityEngine.GameObject CreateResourceIcon(UnityEngine.GameObject parent)
	{
		// Left at the parent's origin for the caller to position.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabSpriteResourceIcon);
		return go;
	}

	//资源奖励框
	public UnityEngine.GameObject CreateDialogRewardPanel(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogRewardPanel);
		// Local z -700; among the depths set in this class, only the notice at -800 and the -1000
		// group are more negative.
		go.transform.localPosition = new Vector3(0,0,-700);
		return go;
	}


	public UnityEngine.GameObject CreateDialogAchievementComplete(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogAchievementComplete);
		// Local z -500, the depth shared by most dialogs here, so it ends at the same depth as
		// those given the same parent.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	//WarningDialog
	public UnityEngine.GameObject CreateDialogAlert(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogAlert);
		// Local z -1000, the most negative value used here, shared with the click block and the
		// achievement notice.
		go.transform.localPosition = new Vector3(0,0,-1000);
		return go;
	}

	public UnityEngine.GameObject CreateDialogLoadingHelp(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogLoadingHelp);
		// Local z -500, like the other standard dialogs.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	public UnityEngine.GameObject CreateDialogConnectGuide(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogConnectGuide);
		// Local z -500, the same as the loading-help dialog.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	//AddTools普通界面对话框
	public UnityEngine.GameObject CreateDialogAddTools(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogAddTools);
		// Local z -400, the same as the stamina purchase dialog.
		go.transform.localPosition = new Vector3(0,0,-400);
		return go;
	}
	
	public UnityEngine.GameObject CreateDialogFillSkill(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogFillSkill);
		// Local z -200, the same as the rank list.
		go.transform.localPosition = new Vector3(0,0,-200);
		return go;
	}
	
	public UnityEngine.GameObject CreateDialogHardUnlock(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogHardUnlock);
		// Local z -100, the least negative dialog depth set in this class.
		go.transform.localPosition = new Vector3(0,0,-100);
		return go;
	}

	//BuyStamina普通界面对话框
	public UnityEngine.GameObject CreateDialogBuyStamina(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogBuyStamina);
		// Local z -400, the same as the add-tools dialog.
		go.transform.localPosition = new Vector3(0,0,-400);
		return go;
	}

	//RankList普通界面对话框
	public UnityEngine.GameObject CreateDialogRankList(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogRankList);
		// Local z -200, the same as the fill-skill dialog.
		go.transform.localPosition = new Vector3(0,0,-200);
		return go;
	}

	//PlayerInfo普通界面对话框
	public UnityEngine.GameObject CreateDialogPlayerInfo(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogPlayerInfo);
		// Local z -300 is used only by this dialog.
		go.transform.localPosition = new Vector3(0,0,-300);
		return go;
	}

	//AchievementInform普通界面对话框
	public UnityEngine.GameObject CreateDialogAchievemenInform(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogAchievemenInform);
		// Local z -1000, sharing the most negative depth with alerts and the click block.
		go.transform.localPosition = new Vector3(0,0,-1000);
		return go;
	}

	//Notice普通界面对话框
	public UnityEngine.GameObject CreateDialogNotice(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogNotice);
		// Local z -800 is used only by the notice dialog.
		go.transform.localPosition = new Vector3(0,0,-800);
		return go;
	}

	//Shop普通界面对话框
	public UnityEngine.GameObject CreateDialogShop(UnityEngine.GameObject parent)
	{
		// Reads prefabDialgShop as named and places it at local z -500.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialgShop);
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	// 关卡总览对话框 
	public UnityEngine.GameObject CreateDialogPreviewStage(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogPreviewStage);
		// Local z -500, like the shop and guide dialogs.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	//升级弹框
	public UnityEngine.GameObject CreateLevelUp(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent, prefabLevelUp);
		// The level-up popup goes to local z -500 with the standard dialogs.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}
	
	//屏幕锁
	public UnityEngine.GameObject CreateClickBlock(UnityEngine.GameObject parent)
	{
		// Each call adds a new prefabClickDisable at local z -1000, unlike WZLZScreenBlock, which
		// toggles one existing object.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabClickDisable);
		go.transform.localPosition = new Vector3(0,0,-1000);
		return go;
	}

	//分数光环
	public UnityEngine.GameObject CreateScoreLightEffect(UnityEngine.GameObject parent)
	{
		// No position is set, so the effect stays at the parent's origin and the caller places it.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabScoreLightEffect);
		
		return go;
	}
	
	//当前级别
	public UnityEngine.GameObject CreateLevelCurrentEffect(UnityEngine.GameObject parent)
	{
		// Like the score light, the effect is left at the parent's origin.
		UnityEngine.GameObject go = NGUITools.AddChild(parent, prefabLevelCurrentEffect);
		
		return go;
	}
	
	public UnityEngine.GameObject CreateTutorial01(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabTutorial01);
		// Placed explicitly at the parent's origin with z 0, in front of no other dialog depth
		// used here.
		go.transform.localPosition = new Vector3(0,0,0);
		
		return go;
	}
	//引导页的预置
	public UnityEngine.GameObject CreateGuide(UnityEngine.GameObject parent)
	{
		// Uses prefabDialogGuide, which is separate from the prefabDialogGameGuide used by
		// CreateGameGuide; both go to local z -500.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogGuide);
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	public UnityEngine.GameObject CreateGameGuide(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogGameGuide);
		// Local z -500, matching CreateGuide.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	//关于游戏的引导页预置
	public UnityEngine.GameObject CreateHelp(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogHelp);
		// Instantiates prefabDialogHelp at local z -500.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}

	//资源获取
	public UnityEngine.GameObject CreatePopResource(UnityEngine.GameObject parent)
	{
		// Left where AddChild puts it, so the caller moves the popup to where the resource change
		// is shown.
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabPopResource);
		
		return go;
	}

	//CreateDialogChargeable
	public UnityEngine.GameObject CreateDialogChargeable(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogChargeable);
		// Local z -600, between the reward panel at -700 and the standard dialogs at -500.
		go.transform.localPosition = new Vector3(0,0,-600);
		return go;
	}

	public UnityEngine.GameObject CreateDialogGoChargeGem(UnityEngine.GameObject parent)
	{
		UnityEngine.GameObject go = NGUITools.AddChild(parent,prefabDialogGoChargeGem);
		// Local z -500, so it sits at a different depth from the chargeable dialog at -600.
		go.transform.localPosition = new Vector3(0,0,-500);
		return go;
	}
}
