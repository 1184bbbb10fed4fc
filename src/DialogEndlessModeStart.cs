/*
 * Runs the pre-game dialog for endless mode. Show builds three fixed leaderboards, fills the
 * scroll list with the friends board, opens the dialog and half a second later attaches a
 * DragonBones animation under nodeArena. Tab buttons swap which board fills the grid and which tab
 * is marked selected, then scroll toward the player's row. Confirming either raises a
 * not-enough-gold alert, or spends the endless-mode cost and, after a delay and a loading
 * animation, pushes the game scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using BestHTTP.JSON;
using NorvaLin;
using WuZiLianZhu;

public class DialogEndlessModeStart : TTPDialogBase
{
	public GameObject btnFriendsRank;
	public GameObject btnProvinceRank;
	public GameObject btnCountryRank;
	public UIScrollView uiScrollView;
	public GameObject nodeRankList;
	public UIGrid uiGrid;
	public GameObject prefabRankItem;
	public UIScrollBar bar;
	public GameObject nodeArena;
	public GameObject goFriendUnSelect;
	public GameObject goProvinceUnSelect;
	public GameObject goCountryUnSelect;
	public UISprite spFriendText;
	public UISprite spProvinceText;
	public UISprite spCountryText;

	/// <summary>
	/// Stays null until createArena succeeds; OnDestroy checks this before disposing it.
	/// </summary>
	DragonBones.UnityArmatureComponent _armature;
	/// <summary>
	/// Subtracted from the row count in resetToMyPosition, so a full scrollbar sweep spans total
	/// minus this many rows.
	/// </summary>
	float _showRange = 4.42f;
	List<RankItemStruct> _lstFriendsRank = new List<RankItemStruct>();
	List<RankItemStruct> _lstProvinceRank = new List<RankItemStruct>();
	List<RankItemStruct> _lstCountryRank = new List<RankItemStruct>();

	/// <summary>
	/// init must run before OnFriendsTagClick, or the friends board would still be the empty
	/// initial list. createArena is deferred by 0.5 s, and OnDestroy cancels it if the dialog is
	/// destroyed first.
	/// </summary>
	public void Show(List<int> lstRecord, TTPTools.commonCallback cbOk)
	{
		this.hr = cbOk;
	
		this.init();
		this.OnFriendsTagClick(null);

		doShowDialog();
		Invoke("createArena", 0.5f);
	}

	void createArena()
	{
		int size = 105;
		
		_armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("Arena");
		
		// A failed build only logs and returns, leaving _armature null; the rest of the dialog is
		// unaffected.
		if (_armature == null){
			Debug.LogWarning("Can NOT Find DragonBone JumpingGirl ");
			return;
		}
		
		GameObject obj = _armature.gameObject;
		obj.transform.parent = nodeArena.transform;
		
		// set position
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);

		// set rotation
		// left corner - bottom
		obj.transform.localEulerAngles  = Vector3.zero;
		
		// set scale
		Vector3 tScale = obj.transform.localScale;
		// Only x and y take size; z keeps the armature's built scale.
		obj.transform.localScale        = new Vector3(size, size, tScale.z);
		
		_armature.sortingLayerName = WZLZDefine.GameScene01Layer;
		_armature.sortingOrder = 2;
		_armature.animation.Play("Play", 1);
	}
	/// <summary>
	/// Gold is checked before anything is spent: below WZLZDefine.EndlessModeCost, an alert is
	/// parented to this dialog's parent and nothing else happens. Otherwise the cost is deducted,
	/// the base handler runs, and delayOkClick continues 0.3 s later.
	/// </summary>
	public override void btnOkClick(GameObject go)
	{
		UInt32 goldNum = WZLZDataManager.Instance().GetGold();
		UInt32 cost = WZLZDefine.EndlessModeCost;
		if(goldNum < cost)
		{
			GameObject go2 =WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(base.transform.parent.gameObject);
			DialogAlert alert = go2.GetComponent<DialogAlert>();
			
			string strTitle =  LocalTextManager.SharedTextManager().GetText(eLanguageID.LID_NOT_ENOUGHT_TITLE);
			string strText = LocalTextManager.SharedTextManager().GetText(eLanguageID.LID_GOLD_NOT_ENOUGH);
			alert.Show(strTitle,strText , null, null, false, 1.3f);
			return;

		}
		WZLZDataManager.Instance().ConsumeGold(cost);
		base.btnOkClick(btnOk.gameObject);
		Invoke("delayOkClick", 0.3f);
	}
	
	void delayOkClick()
	{
		SoundEffectManager.sharedSoundManager().PlaySoundEffect(WZLZDefine.EndlessModeSound,0.1f,0.2f);
		// loadingDoneOkClick is the loading screen's completion callback, so the scene push waits
		// for that animation.
		UILoading.sharedIntance().PlayShowAnim(loadingDoneOkClick,false);
	}
	
	void loadingDoneOkClick()
	{
		// These shared values are reset before PushGameScene(0), so the game scene reads them
		// already updated; a FirstComplete set true by an earlier first win does not carry over.
		WZLZDataManager.Instance().FirstComplete = false;
		WZLZDataManager.Instance().SelectedStage = -1;
		
		WZLZSceneManager.SharedSceneManager().PushGameScene(0);
	}

	void init()
	{
		// Handlers are assigned with =, replacing any earlier one, so repeated init calls do not
		// stack listeners.
		addEventListener();

		_lstFriendsRank = this.createFriendsData();
		_lstProvinceRank = this.createProvinceData();
		_lstCountryRank = this.createCountryData();
	}
	void addEventListener()
	{
		UIEventListener.Get(btnFriendsRank).onClick = OnFriendsTagClick;
		UIEventListener.Get(btnProvinceRank).onClick = OnProvinceTagClick;
		UIEventListener.Get(btnCountryRank).onClick = OnCountryTagClick;

	}



	/// <summary>
	/// Pooled rows are returned before new ones are created, one per entry, each given its data and
	/// myRank. Reposition must run before resetToMyPosition so the scroll works on the laid-out
	/// grid.
	/// </summary>
	void refreshRankList(List<RankItemStruct> lstRank, int myRank)
	{
		ObjectPoolManager.DestroyChildPooled(nodeRankList);
		foreach(RankItemStruct rankData in lstRank) 
		{
			GameObject rankObject = ObjectPoolManager.CreatePooled(nodeRankList, prefabRankItem, true);
			EndlessRankItem rankItem = rankObject.GetComponent<EndlessRankItem>();
			rankItem.Show(rankData, myRank);
		}
		uiGrid.Reposition();

		this.resetToMyPosition(lstRank.Count, myRank);
	}
	/// <summary>
	/// Scroll fraction is (myRank - 2) × 1 / (total - _showRange), clamped to 0..1. Friends, 30
	/// rows, rank 4: 2 / 25.58 ≈ 0.078. Province, 40 rows, rank 37: 35 / 35.58 ≈ 0.98. Country, 10
	/// rows, rank 9: 7 / 5.58 ≈ 1.25, clamped to 1. Rank 1 gives a negative value, clamped to 0.
	/// </summary>
	void resetToMyPosition(int total, int myRanlk)
	{

		float perScroll = 1.0f / ((float)total - _showRange);
		int index = myRanlk - 1;
		float scroll = (index - 1) * perScroll;
		  
		scroll = Mathf.Clamp01(scroll);  
		this.bar.Set(scroll, true);
		this.uiScrollView.UpdatePosition();
	}
	#region tag click
	/// <summary>
	/// Each tab uses a hard-coded player rank (4, 37 and 9 for friends, province and country) and
	/// ignores its argument, which Show passes as null. setDefaultTag must precede selectTag, or
	/// every tab would end up unselected.
	/// </summary>
	public void OnFriendsTagClick(GameObject go)
	{
		int myRank = 4;
		refreshRankList(_lstFriendsRank, myRank);
		this.setDefaultTag();
		this.selectTag(RankTag.Friends);
	}
	public void OnProvinceTagClick(GameObject go)
	{
		int myRank = 37;
		refreshRankList(_lstProvinceRank, myRank);
		this.setDefaultTag();
		this.selectTag(RankTag.Province);
	}
	public void OnCountryTagClick(GameObject go)
	{
		int myRank = 9;
		refreshRankList(_lstCountryRank, myRank);
		this.setDefaultTag();
		this.selectTag(RankTag.Country);
	}
	/// <summary>
	/// Any tag other than Friends or Province falls to the Country branch.
	/// </summary>
	void selectTag(RankTag tag)
	{
		if(tag == RankTag.Friends)
		{
			this.goFriendUnSelect.SetActive(false);
			this.spFriendText.spriteName = "HaoYouPaiMing2";
		}
		else if(tag == RankTag.Province)
		{
			this.goProvinceUnSelect.SetActive(false);
			this.spProvinceText.spriteName = "BenShengPaiHang2";
		}
		else
		{
			this.goCountryUnSelect.SetActive(false);
			this.spCountryText.spriteName = "QuanFuPaiHang2";
		}
	}
	/// <summary>
	/// Puts all three tabs back to the unselected overlay and label sprite.
	/// </summary>
	void setDefaultTag()
	{
		this.goFriendUnSelect.SetActive(true);
		this.goProvinceUnSelect.SetActive(true);
		this.goCountryUnSelect.SetActive(true);
		this.spFriendText.spriteName = "HaoYouPaiMing1";
		this.spProvinceText.spriteName = "BenShengPaiHang1";
		this.spCountryText.spriteName = "QuanFuPaiHang1";
	}
	#endregion

	#region testData
	/// <summary>
	/// Fixed boards: 30 friends entries, 40 province entries and 10 country entries, each with its
	/// first two arguments counting up from 1 in list order.
	/// </summary>
	List<RankItemStruct> createFriendsData()
	{
		List<RankItemStruct> rank = new List<RankItemStruct>()
		{
			new RankItemStruct(1,1, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct(2,2, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct(3,3, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct(4,4, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct(5,5, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct(6,6, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct(7,7, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct(8,8, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct(9,9, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct(10,10, "Avatar2", "好友玩家10", 10, 10, 1, 10),

			new RankItemStruct(11,11, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct(12,12, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct(13,13, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct(14,14, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct(15,15, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct(16,16, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct(17,17, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct(18,18, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct(19,19, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct(20,20, "Avatar2", "好友玩家10", 10, 10, 1, 10),

			new RankItemStruct(21,21, "Avatar1", "好友玩家1", 100, 10, 1, 100),
			new RankItemStruct(22,22, "Avatar2", "好友玩家2", 90, 10, 1, 90),
			new RankItemStruct(23,23, "Avatar3", "好友玩家3", 80, 10, 1, 80),
			new RankItemStruct(24,24, "Avatar1", "好友玩家4", 70, 10, 1, 70),
			new RankItemStruct(25,25, "Avatar2", "好友玩家5", 60, 10, 1, 60),
			new RankItemStruct(26,26, "Avatar3", "好友玩家6", 50, 10, 1, 50),
			new RankItemStruct(27,27, "Avatar1", "好友玩家7", 40, 10, 1, 40),
			new RankItemStruct(28,28, "Avatar2", "好友玩家8", 30, 10, 1, 30),
			new RankItemStruct(29,29, "Avatar3", "好友玩家9", 20, 10, 1, 20),
			new RankItemStruct(30,30, "Avatar2", "好友玩家10", 10, 10, 1, 10),
	
		};
		
		return rank;
	}
	
	List<RankItemStruct> createProvinceData()
	{
		List<RankItemStruct> rank = new List<RankItemStruct>()
		{
			new RankItemStruct(1,1, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct(2,2, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct(3,3, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct(4,4, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct(5,5, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct(6,6, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct(7,7, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct(8,8, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct(9,9, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct(10,10, "Avatar3", "省内玩家10", 10, 10, 1, 0),

			new RankItemStruct(11,11, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct(12,12, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct(13,13, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct(14,14, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct(15,15, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct(16,16, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct(17,17, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct(18,18, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct(19,19, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct(20,20, "Avatar3", "省内玩家10", 10, 10, 1, 0),

			new RankItemStruct(21,21, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct(22,22, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct(23,23, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct(24,24, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct(25,25, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct(26,26, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct(27,27, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct(28,28, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct(29,29, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct(30,30, "Avatar3", "省内玩家10", 10, 10, 1, 0),

			new RankItemStruct(31,31, "Avatar1", "省内玩家1", 100, 10, 1, 0),
			new RankItemStruct(32,32, "Avatar2", "省内玩家2", 90, 10, 1, 0),
			new RankItemStruct(33,33, "Avatar3", "省内玩家3", 80, 10, 1, 0),
			new RankItemStruct(34,34, "Avatar1", "省内玩家4", 70, 10, 1, 0),
			new RankItemStruct(35,35, "Avatar2", "省内玩家5", 60, 10, 1, 0),
			new RankItemStruct(36,36, "Avatar3", "省内玩家6", 50, 10, 1, 0),
			new RankItemStruct(37,37, "Avatar1", "省内玩家7", 40, 10, 1, 0),
			new RankItemStruct(38,38, "Avatar2", "省内玩家8", 30, 10, 1, 0),
			new RankItemStruct(39,39, "Avatar3", "省内玩家9", 20, 10, 1, 0),
			new RankItemStruct(40,40, "Avatar3", "省内玩家10", 10, 10, 1, 0),
			
		};
		
		return rank;
	}
	
	List<RankItemStruct> createCountryData()
	{
		List<RankItemStruct> rank = new List<RankItemStruct>()
		{
			new RankItemStruct(1,1, "Avatar3", "国内玩家1", 100, 10, 1, 0),
			new RankItemStruct(2,2, "Avatar3", "国内玩家2", 90, 10, 1, 0),
			new RankItemStruct(3,3, "Avatar2", "国内玩家3", 80, 10, 1, 0),
			new RankItemStruct(4,4, "Avatar2", "国内玩家4", 70, 10, 1, 0),
			new RankItemStruct(5,5, "Avatar3", "国内玩家5", 60, 10, 1, 0),
			new RankItemStruct(6,6, "Avatar1", "国内玩家6", 50, 10, 1, 0),
			new RankItemStruct(7,7, "Avatar1", "国内玩家7", 40, 10, 1, 0),
			new RankItemStruct(8,8, "Avatar1", "国内玩家8", 30, 10, 1, 0),
			new RankItemStruct(9,9, "Avatar3", "国内玩家9", 20, 10, 1, 0),
			new RankItemStruct(10,10, "Avatar2", "国内玩家10", 10, 10, 1, 0),


		};
		
		return rank;
	}
	#endregion

	/// <summary>
	/// CancelInvoke stops a pending createArena or delayOkClick, so neither runs after destruction.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
		if(_armature != null){
			_armature.Dispose(true);
		}
	}
}
