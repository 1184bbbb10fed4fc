/*
 * Builds the in-game tool bar and applies a tool once the player has chosen a target. Init must
 * run first, since it takes the item grid from the scene controller; CreateItemList then returns
 * old items to the pool and creates six pooled tools, each wired to the scene's operation handler
 * for clicks, to a purchase dialog and to the scene's scroll panel. UseItem dispatches on tool
 * type: clearing tools ask the game logic for a step result and play it, the place swap collects
 * two tiles before swapping, the time machine restores the previous step and rebuilds the board,
 * and the stopper blocks the board. Each successful use deducts one from the stored tool count,
 * except the skill hammer, and clears the tool selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorvaLin.CalreRex;
using WuZiLianZhu;

public class WZLZGameToolsController : MonoBehaviour {

	public DialogToolsExplain goDialogExplain;

	[HideInInspector]
	public WZLZGameSceneController _sceneController;

	/// <summary>
	/// Grid that parents the tool items; null until Init runs.
	/// </summary>
	private UIGrid _gridNodeItem;

	public WZLZGameToolsController Init(WZLZGameSceneController controller)
	{
		_sceneController = controller;

		_gridNodeItem = controller.gridNodeItem;

		// Returns itself so the call can be chained.
		return this;
	}

	public void CreateItemList()
	{
		// Old items are cleared first so repeated calls do not duplicate the bar.
		clearItem();

		//add new tools
		createTimeMachine();
		createStopper();
		createBigBang();
		createChangePlace();
		createHammer();
		createWand();
		
		// Layout runs once, after all six items are added.
		_gridNodeItem.Reposition();

		goDialogExplain.HideObj();
	}

	private void clearItem()
	{
		// Walks backwards because each child is detached from the grid, which shifts the indices
		// of the children after it.
		for(int i = _gridNodeItem.transform.childCount - 1; i>=0; i--)
		{
			GameObject goChild = _gridNodeItem.transform.GetChild(i).gameObject;
			// Detached before pooling so the grid no longer counts it as a child.
			goChild.transform.parent = null;
			ObjectPoolManager.DestroyPooled(goChild);
		}

		// Drops any tool still selected from the old items.
		_sceneController._gameOperation.CancelSelectTool(null);
	}

	/// <summary>
	/// Opened through an item's add-tools callback; the dialog is parented to the scene
	/// controller's parent.
	/// </summary>
	private void showAddToolPanel(GameToolBase tools)
	{
		GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAddTools(_sceneController.transform.parent.gameObject);

		DialogAddTools comp = go.GetComponent<DialogAddTools> ();
		comp.Show (tools, null, null);
	}

	#region create new tools
	private GameObject createHammer()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabHammer;
		// Pooled instance under the grid; each create method repeats the same wiring: Init, clicks
		// go to the operation handler, the add-tools button opens showAddToolPanel, and the drag
		// component scrolls the scene's panel so dragging over an item still scrolls the bar.
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);

		SpriteHammer comp = goNew.GetComponent<SpriteHammer> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;

		return goNew;
	}

	private GameObject createWand()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabWand;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteWand comp = goNew.GetComponent<SpriteWand> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;

		return goNew;
	}

	private GameObject createChainBomb()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabChainBomb;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteChainBomb comp = goNew.GetComponent<SpriteChainBomb> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createGlass()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabGlass;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteGlass comp = goNew.GetComponent<SpriteGlass> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createCrossBomb()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabCrossBomb;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteCrossBomb comp = goNew.GetComponent<SpriteCrossBomb> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createChangePlace()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabChangePlace;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteChangePlace comp = goNew.GetComponent<SpriteChangePlace> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createBigBang()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabBigBang;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteBigBang comp = goNew.GetComponent<SpriteBigBang> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createTimeMachine()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabTimeMachine;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteTimeMachine comp = goNew.GetComponent<SpriteTimeMachine> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	private GameObject createStopper()
	{
		GameObject goTool = WZLZSpriteFactory.sharedPrefabManager().prefabStopper;
		GameObject goNew = ObjectPoolManager.CreatePooled (_gridNodeItem.gameObject, goTool, true);
		
		SpriteStopper comp = goNew.GetComponent<SpriteStopper> ();
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//drag scrollview
		UIDragScrollView scrollView =  goNew.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
		
		return goNew;
	}

	/// <summary>
	/// Same wiring as the create methods, for a component that already exists.
	/// </summary>
	private void initNewTools(GameToolBase comp)
	{
		comp.Init();
		comp.setClickCallback(_sceneController._gameOperation.OnToolClick);
		comp.setAddToolsClickCallback(showAddToolPanel);

		//add scrollview
		UIDragScrollView scrollView =  comp.gameObject.GetComponent<UIDragScrollView>();
		scrollView.scrollView = _sceneController.scrollViewPanel;
	}
	//use new tools
	public void UseItem(GameToolBase item, GameObject target)
	{
		// Hammer, Wand, ChainBomb, CrossBomb, BigBang and Skill_BigHammer go through
		// UseDestoryItem; Hourglass and any unlisted type do nothing here.
		if (item.itemtype == GameToolBase.ToolType.Hammer)
		{
			UseDestoryItem(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.Wand)
		{
			UseDestoryItem(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.ChainBomb)
		{
			UseDestoryItem(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.CrossBomb)
		{
			UseDestoryItem(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.BigBang)
		{
			UseDestoryItem(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.Hourglass)
		{
		}else if (item.itemtype == GameToolBase.ToolType.ChangePlace)
		{
			UseChangePlace(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.TimeMachine)
		{
			UseTimeMachine(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.Stopper)
		{
			UseStopper(item, target);
		}else if (item.itemtype == GameToolBase.ToolType.Skill_BigHammer)
		{
			UseDestoryItem(item, target);
			// The scene is told to clear the skill whether or not the hammer use succeeded.
			_sceneController.SetSkillClear();
		}
	}

	//use tools
	private bool UseDestoryItem(GameToolBase item, GameObject target)
	{
		// The target must carry a SpriteTile; the logic acts on its logical tile.
		TileBase tile = target.GetComponent<SpriteTile>().GetTile();
		
		bool canUse = false;
		StepResult result = new StepResult();
		// A null result means the logic refused the tool on this tile, which ends in UseFail.
		result = _sceneController.GetLogic().UseClearItem(item, tile);

		if (result != null)
		{
			// The item animation starts before the step result is handed to the scene.
			item.playItemAnim(target, result, this);

			canUse = true;
		}

		//process success and fail
		if (canUse)
		{
			// The tool's own setting decides whether new balls are held back after this step.
			_sceneController.SetFreezeNewBall(item.itemUseInfo.IsFreezeNewBall);
			_sceneController.SetStepResult(result);
			if (item.itemtype == GameToolBase.ToolType.BigBang)
			{
				float delay = 0.8f;//炸弹刷新的delay，后面的延迟要在此基础上加，此时长用于贴图特效的播放
				_sceneController.DelayPlayStepAnimation(delay, _sceneController.GetStepResult());
			}else if(item.itemtype == GameToolBase.ToolType.Wand)
			{
				float delay = 0.36f;//炸弹刷新的delay，后面的延迟要在此基础上加，此时长用于贴图特效的播放
				_sceneController.DelayPlayStepAnimation(delay, _sceneController.GetStepResult());
			}else{
				// Other clearing tools play the step animation at once.
				_sceneController.PlayStepAnimation(_sceneController.GetStepResult());
			}
			
			_sceneController._gameOperation.CancelSelectTool();
			// 如果是使用被动技能-锤子，那么不需要扣除道具，同时如果关卡通关会要留一个锤子在道具栏里面
			if(item.itemtype != GameToolBase.ToolType.Skill_BigHammer) {
				WZLZDataManager.Instance().MinusTool(item.itemtype, 1);
			}
			// UseSuccess runs after the count has been deducted.
			item.UseSuccess();
		}else{
			item.UseFail();
		}

		return canUse;
	}

	private bool UseChangePlace(GameToolBase item, GameObject target)
	{
		SpriteTile tile = target.GetComponent<SpriteTile>();

		//可以直接修改类的成员的数据
		SpriteChangePlace tool = (SpriteChangePlace)item;

		// Two-tap selection is kept on the tool itself: the first tap stores a tile and reports no
		// use yet.
		if (tool.FirstSelectTile == null) {
			
			tool.FirstSelectTile = tile;
			return false;
		}else if (tool.SecondSelectTile == null) {
			
			//如果相同
			if (tile == tool.FirstSelectTile) {
				// Tapping the first tile again is ignored.
				return false;
			}

			tool.SecondSelectTile = tile;

			//延迟执行交换位置
			float delay = 0.2f;

			// Input is blocked during the 0.2 s wait so no further taps reach the tool;
			// delayChangePlace turns it back on.
			_sceneController.SetScreenClickable(false);

			StartCoroutine(delayChangePlace(delay, tool));
		} 
		
		// Also reached when both tiles are already set, in which case nothing new happens.
		return true;
	}
	
	private IEnumerator delayChangePlace(float delay, SpriteChangePlace SpChangePlace)
	{
		StepResult newStepResult = new StepResult();

		yield return new WaitForSeconds(delay);

		//贴地图、特效、进度条完成
		_sceneController.SetScreenClickable(true);

		TileBase firstTitle = SpChangePlace.FirstSelectTile.GetTile();
		TileBase lastTitle = SpChangePlace.SecondSelectTile.GetTile();

		ChangeResult changeResult = new ChangeResult();
		// The logic fills changeResult through ref, and ClearAndChangeEachOther animates from it.
		newStepResult = _sceneController.GetLogic().UseChangePlace(firstTitle, lastTitle, ref changeResult);

		//交换动画 4项动作 
		_sceneController.ClearAndChangeEachOther(firstTitle, lastTitle, changeResult);

		_sceneController.SetFreezeNewBall(SpChangePlace.itemUseInfo.IsFreezeNewBall);
		_sceneController.SetStepResult(newStepResult);

		_sceneController.PlayStepAnimation(_sceneController.GetStepResult());
		
		_sceneController._gameOperation.CancelSelectTool();
		
		// The swap is deducted only once it has been applied, not when tiles are picked.
		WZLZDataManager.Instance().MinusTool(SpChangePlace.itemtype, 1);

		SpChangePlace.UseSuccess();
	}

	private bool UseTimeMachine(GameToolBase item, GameObject target)
	{
		bool canUse = false;
		// Usable only when the logic holds at least one previous step.
		if (_sceneController.GetLogic()._lstLastStep.Count > 0)
		{
			canUse = true;
		}

		if (canUse)
		{
			_sceneController._gameOperation.CancelSelectTool(item);
			
			WZLZDataManager.Instance().MinusTool(item.itemtype, 1);

			item.UseSuccess();

			item.playItemAnim(_sceneController.gameObject, null, this);

			//delay
			Invoke("ReturnLastSetp", 0.35f);
		}else{
			Debug.Log("无可回退的棋子");
			// Nothing is deducted on failure; the alert is parented two levels above this object.
			GameObject goAlert = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.parent.gameObject);
			goAlert.GetComponent<DialogAlert>().Show("无法回退", "没有可回退的元素", null, null, false, 1.3f);

			_sceneController._gameOperation.CancelSelectTool(item);
		}

		return canUse;
	}

	
	public void ReturnLastSetp()
	{
		// The logic state is restored first, then the view is cleared, input reset and the board
		// rebuilt, and goals and upcoming balls are refreshed last from the logic.
		_sceneController.GetLogic().LoadLastStep();
		
		//clear board
		_sceneController.ClearBoard();
		//reset input status
		_sceneController._gameOperation.Reset();
		
		//create new board
		_sceneController.CreateBoard();

		//update goal
		_sceneController.stageGoalsPanel.UpdateGoal(_sceneController.GetLogic()._stageGoal.lstClearGoal);
		_sceneController.UpdateNextBalls();
	}

	private bool UseStopper(GameToolBase item, GameObject target)
	{
		bool canUse = true;
		// The outcome depends only on whether the scene already has a stopper block, so a second
		// stopper while blocked is refused.
		if (canUse && _sceneController.GetStopperBlock() == false)
		{
			_sceneController._gameOperation.CancelSelectTool(item);
			
			WZLZDataManager.Instance().MinusTool(item.itemtype, 1);
			
			item.UseSuccess();

			item.playItemAnim(_sceneController.gameObject, null, this);

			// The block animation starts from the tool's own position in the bar.
			_sceneController._boardAnimMgr.StopperBlockAnim(item.transform.position);

			// Sets the flag that makes later stopper uses fail.
			_sceneController.SetStopperBlock();
		}else{
			Debug.Log("无法使用塞子!!");
			_sceneController._gameOperation.CancelSelectTool(item);
		}

		return canUse;
	}
	#endregion

	public void ShowExplain(GameToolBase.ToolType type)
	{
		// The explain dialog is activated here and hidden again by CreateItemList through HideObj.
		goDialogExplain.gameObject.SetActive(true);
		goDialogExplain.Show (type);
	}

	public void PlayExplainHide()
	{
		goDialogExplain.PlayHide ();
	}
}
