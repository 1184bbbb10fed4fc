using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;

/// <summary>
/// Controller of the game screen (goGameScene). onEnter builds the stage the stage dialogs selected
/// in WZLZDataManager; each move runs through Step: the logic step, the sprite's move, the clear
/// animation, then the spawn of new tiles when nothing was cleared, and the status check.
/// </summary>
public class WZLZGameSceneController : ttpSceneControllerBase
{
	// helpers
	public WZLZGameOperation _gameOperation;
	public WZLZGameToolsController _gameTools;
	public WZLZGameSkillController _gameSkill;
	public BoardSpriteAnimManager _boardAnimMgr;

	// ui
	public UIStageGoalPanel stageGoalsPanel;
	public UIEndlessMode uiEndlessMode;
	public UINextTileManager uiNextTileManager;
	public UIScoreProgress uiScoreProgress;
	public UILabel lblRemainTime;
	public UIScrollView scrollViewPanel;
	public UIGrid gridNodeItem;

	// board layers
	public GameObject goNodeBoardTile;
	public GameObject goNodeBoardEdge;
	public GameObject goNodeActiveArea;
	public GameObject goNodeFloorTile;
	public GameObject goNodeJellyTile;
	public GameObject goNodeSpaceTile;
	public GameObject goNodeWall;
	public GameObject goNodeBall;
	public GameObject goNodeSpecialTile;
	public GameObject goNodeLivingTile;
	public GameObject goNodeCoveredTile;
	public GameObject goNodeFlytoGoalLayer;
	public GameObject goEffectNode;
	public GameObject goEffectPathNode;

	public GameObject goCollider;			// blocks the board's input while active
	public GameObject goBG;

	// drag assistant
	public GameObject goDragAssistantAxis;
	public GameObject goAxisCanGo;
	public GameObject goAxisCanNotGo;

	// prefabs of the game screen
	public GameObject prefabPathStop;
	public GameObject prefabEffectRing;
	public GameObject prefabDialogGameCombo;
	public GameObject prefabDialogGameWin;
	public GameObject prefabDialogBranchWin;
	public GameObject prefabDialogGameLose;
	public GameObject prefabDialogGameResult;
	public GameObject prefabDialogEndlessModeFinish;

	private WZLZDataManager _dataMgr;
	private WZLZSpriteFactory _factory;
	private GameSceneFactory _sceneFactory = new GameSceneFactory();
	private MovePathManager _movePathMgr;
	private BoardEdgeCreator _edgeCreator;
	private PlayerStageLogManager _stageLog;

	private GameLogic _logic;
	private StageConfig _stageConfig;
	private WZLZStageDifficulty _difficulty;
	private StepResult _stepResult;

	private bool _isFreezeNewBall = false;
	private bool _isStopperBlock = false;
	private bool _isSkillClear = false;
	private bool _isGameOver = false;
	private bool _isWaitSkillChoice = false;

	private GameObject _goDragTile;
	private GameObject _goBallDestination;
	private List<WZLZStageClearGoal> _lstResidualGoal;

	public override void onEnter(int para)
	{
		base.onEnter(para);

		_dataMgr = WZLZDataManager.Instance();
		_factory = WZLZSpriteFactory.sharedPrefabManager();
		_movePathMgr = gameObject.GetComponent<MovePathManager>();
		// The path manager draws and clears its path sprites in the same node as this screen.
		_movePathMgr.goEffectPathNode = goEffectPathNode;
		_difficulty = _dataMgr.SelectedStageDifficult;
		// The stage the caller asks for; 0 (endless mode's start) keeps the selected stage.
		int stageId = para != 0 ? para : _dataMgr.SelectedStage;

		SetScreenClickable(false);

		if(_difficulty == WZLZStageDifficulty.Endless)
		{
			initWithStageConfig(EndlessModeHelper.GetStageConfig(stageId));
		}
		else if(WZLZDefine.IsLoadStageDataFromWeb)
		{
			WZLZConfigManager.sharedConfigManager().GetStageConfigExFromWeb(stageId, _difficulty, initWithStageConfig, null);
		}
		else
		{
			initWithStageConfig(WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageId, _difficulty));
		}
	}

	/// <summary>
	/// Pooled sprites go back to the pool and the timer stops, so the next stage starts clean.
	/// </summary>
	public override void onExit()
	{
		base.onExit();
		StopAllCoroutines();
		CancelInvoke();
		GameLogicTimer.sharedGameLogicTimer().Stop();

		HideDragTile();
		HideBallDestination();
		HideDragAssistantAxis();
		ObjectPoolManager.DestroyChildPooled(goEffectPathNode);
		ClearBoard();
		if(_edgeCreator != null)
		{
			_edgeCreator.ClearActiveMoveAreaEdge();
			_edgeCreator.ClearNode();
		}
	}

	private void initWithStageConfig(StageConfig cfg)
	{
		_stageConfig = cfg;
		_logic = new GameLogic().initWithConfig(cfg);
		_stepResult = null;
		_isFreezeNewBall = false;
		_isStopperBlock = false;
		_isSkillClear = false;
		_isGameOver = false;
		_isWaitSkillChoice = false;
		_lstResidualGoal = null;

		_stageLog = new PlayerStageLogManager();
		_stageLog.SetStageStartLog(cfg.id, _difficulty);

		_gameOperation = new WZLZGameOperation().Init(this);
		_boardAnimMgr.Init(this);
		_gameTools.Init(this).CreateItemList();
		_gameSkill.Init(this);
		_gameSkill.ResetSkill(cfg.skillCharge, cfg.id);

		HideDragAssistantAxis();
		ClearBoard();
		CreateBoard();

		_edgeCreator = new BoardEdgeCreator();
		_edgeCreator.Init(_logic._board, goNodeBoardEdge, goNodeActiveArea);
		_edgeCreator.ClearActiveMoveAreaEdge();

		bool isEndless = cfg.stageMode == WZLZStageMode.Endless;
		uiEndlessMode.gameObject.SetActive(isEndless);
		uiScoreProgress.gameObject.SetActive(!isEndless);
		lblRemainTime.gameObject.SetActive(cfg.stageMode == WZLZStageMode.TimeLimit);
		if(isEndless)
		{
			uiEndlessMode.Init(cfg, _logic);
			uiEndlessMode.InitWithLv(cfg, 1);
		}
		else
		{
			uiScoreProgress.Init(cfg.star1, cfg.star2, cfg.star3);
			uiScoreProgress.UpdateScore(0);
		}

		// The goal panel shows the stage goals first and calls startGame when they are in place.
		stageGoalsPanel.Init(cfg, _logic._stageGoal.lstClearGoal, startGame);
		if(isEndless)
		{
			stageGoalsPanel.HideTopMission();
		}
		else
		{
			stageGoalsPanel.ShowTopMission();
		}

		UpdateNextBalls();

		UILoading.sharedIntance().PlayHideAnim(null);
		WZLZScreenBlock.sharedBlockManager().SetScreenBlock(false);
	}

	private void startGame()
	{
		StartCoroutine(playNewGame());
	}

	private IEnumerator playNewGame()
	{
		StepResult sr = _logic.NewGameStep();
		float t = playResult(sr, false);
		yield return new WaitForSeconds(t);

		if(_stageConfig.isGenerateBallAtStartTime && _logic.getGameStatus() == WZLZGameStatus.InProgress)
		{
			yield return StartCoroutine(playAfterStep(false));
		}

		if(_stageConfig.stageMode == WZLZStageMode.TimeLimit)
		{
			lblRemainTime.text = UILogicTools.GetSecToTimeStr(_stageConfig.para1Value);
			GameLogicTimer.sharedGameLogicTimer().StartCountDown(_stageConfig.para1Value, onTimeUpdate, onTimeOver);
		}

		// A stage's guide runs on its first play in Normal difficulty only, unless the settings hide the guides.
		if(_difficulty == WZLZStageDifficulty.Normal && _dataMgr.GetStageRecord(_stageConfig.id) == null && PlayerPrefs.GetInt("IsCloseGuide") != 1)
		{
			GameGuideManager guideMng = GameGuideManager.SharedGameGuideManagerManager();
			int guideId = guideMng.GetGameGuideID(_stageConfig.id);
			if(guideId != 0)
			{
				guideMng.BeginNewGuide(guideId, null);
			}
		}

		finishTurn();
	}

	#region board sprites
	public static Vector3 GetPosByTile(TileBase tile)
	{
		Vector2 startPos = WZLZDefine.StartPos;
		float gap = WZLZDefine.TileGap;
		return new Vector3(startPos.x + gap * tile.GetX(), startPos.y + gap * tile.GetY(), 0f);
	}

	/// <summary>
	/// The cell under a local position of the board layers, or null off the board.
	/// </summary>
	public static TileBase GetTilePosByLocalPos(Vector3 pos)
	{
		Vector2 startPos = WZLZDefine.StartPos;
		float gap = WZLZDefine.TileGap;
		int x = Mathf.RoundToInt((pos.x - startPos.x) / gap);
		int y = Mathf.RoundToInt((pos.y - startPos.y) / gap);
		if(x < 0 || y < 0 || x >= Board.Size || y >= Board.Size)
		{
			return null;
		}
		return new TileBase(x, y);
	}

	public void CreateBoard()
	{
		Board board = _logic._board;
		foreach(BoardTile bt in board._lstBoardTiles)
		{
			if(!bt.IsInvisible())
			{
				_sceneFactory.CreateBoardTile(goNodeBoardTile, bt, true, _gameOperation.OnEmptyTilePress, _gameOperation.OnEmptyTileDrag);
			}
		}
		foreach(FloorTile ft in board._lstFloorTile)
		{
			_sceneFactory.CreateConveyor(goNodeFloorTile, ft);
		}
		foreach(SpaceTile st in board._lstSpaceTile)
		{
			if(st.IsGateway())
			{
				_sceneFactory.CreateGateway(goNodeSpaceTile, st);
			}
			else if(st.IsClapboard())
			{
				_sceneFactory.CreateClapBoard(goNodeSpaceTile, st);
			}
		}
		foreach(JellyTile jt in board._lstJellyTiles)
		{
			createTileSprite(jt);
		}
		foreach(WallTile wt in board._lstWallTiles)
		{
			createTileSprite(wt);
		}
		foreach(BallTile ball in board._lstBalls)
		{
			createTileSprite(ball);
		}
		foreach(SpecialTile st in board._lstSpecialTiles)
		{
			createTileSprite(st);
		}
		foreach(LivingTile lt in board._lstLivingTile)
		{
			createTileSprite(lt);
		}
		foreach(CoveredTile ct in board._lstCoveredTile)
		{
			createTileSprite(ct);
		}
		_boardAnimMgr.UpdateSpaceBomb(board);
	}

	public void ClearBoard()
	{
		ObjectPoolManager.DestroyChildPooled(goNodeBoardTile);
		ObjectPoolManager.DestroyChildPooled(goNodeFloorTile);
		ObjectPoolManager.DestroyChildPooled(goNodeSpaceTile);
		ObjectPoolManager.DestroyChildPooled(goNodeJellyTile);
		ObjectPoolManager.DestroyChildPooled(goNodeWall);
		ObjectPoolManager.DestroyChildPooled(goNodeBall);
		ObjectPoolManager.DestroyChildPooled(goNodeSpecialTile);
		ObjectPoolManager.DestroyChildPooled(goNodeLivingTile);
		ObjectPoolManager.DestroyChildPooled(goNodeCoveredTile);
	}

	/// <summary>
	/// Builds the sprite of one tile in its layer, with the input handlers of its kind.
	/// </summary>
	private GameObject createTileSprite(TileBase tb)
	{
		if(tb is BallTile)
		{
			return _sceneFactory.CreateBallSprite(goNodeBall, (BallTile)tb, _gameOperation.OnMovableTilePress, _gameOperation.OnMovableTileDrag);
		}
		else if(tb is WallTile)
		{
			return _sceneFactory.CreateWalllSprite(goNodeWall, (WallTile)tb, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
		}
		else if(tb is JellyTile)
		{
			return _sceneFactory.CreateJellyTile(goNodeJellyTile, (JellyTile)tb);
		}
		else if(tb is LivingTile)
		{
			return _sceneFactory.CreatelivingTile(goNodeLivingTile, (LivingTile)tb, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
		}
		else if(tb is CoveredTile)
		{
			return _sceneFactory.CreateCoverdTile(goNodeCoveredTile, (CoveredTile)tb, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
		}
		else if(tb is SpecialTile)
		{
			SpecialTile st = (SpecialTile)tb;
			if(st.IsBomb())
			{
				return CreateBomb(st);
			}
			else if(st.IsStickGrenade())
			{
				return _sceneFactory.CreateStickGrenade(goNodeSpecialTile, st, _gameOperation.OnStickGrenadePress, _gameOperation.OnStickGrenadeDrag);
			}
			else if(st.IsSpaceBomb())
			{
				return _sceneFactory.CreateSpaceBomb(goNodeSpecialTile, st);
			}
			else if(st.IsInkBottle())
			{
				return _sceneFactory.CreateInkBottle(goNodeSpecialTile, st, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
			}
			else if(st.IsInk())
			{
				return _sceneFactory.CreateInk(goNodeSpecialTile, st, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
			}
			else if(st.IsWindmill())
			{
				return _sceneFactory.CreateWindmill(goNodeSpecialTile, st);
			}
			else if(st.IsBox())
			{
				return _sceneFactory.CreateBox(goNodeSpecialTile, st, _gameOperation.OnCommonTilePress, _gameOperation.OnCommonTileDrag);
			}
		}
		return null;
	}

	public GameObject CreateBomb(SpecialTile bomb)
	{
		return _sceneFactory.CreateBomb(goNodeSpecialTile, bomb, _gameOperation.OnMovableTilePress, _gameOperation.OnMovableTileDrag);
	}

	/// <summary>
	/// The live sprite of a layer at the tile's cell. Sprites that are already going away or back
	/// in the pool are skipped.
	/// </summary>
	private T findSprite<T>(GameObject node, TileBase tile) where T : SpriteTile
	{
		foreach(Transform child in node.transform)
		{
			if(!child.gameObject.activeSelf)
			{
				continue;
			}
			T sprite = child.gameObject.GetComponent<T>();
			if(sprite == null || sprite.IsDestory() || sprite.GetTile() == null)
			{
				continue;
			}
			if(sprite.GetTile().IsCoordEqualTo(tile))
			{
				return sprite;
			}
		}
		return null;
	}

	public GameObject GetBoardTileSpriteByTile(TileBase tile)
	{
		if(tile == null)
		{
			return null;
		}
		SpriteTile sprite = findSprite<SpriteTile>(goNodeBoardTile, tile);
		return sprite == null ? null : sprite.gameObject;
	}

	public GameObject GetBallByTile(BallTile ball)
	{
		SpriteBall sprite = findSprite<SpriteBall>(goNodeBall, ball);
		return sprite == null ? null : sprite.gameObject;
	}

	public GameObject GetSpecialObjectByType(SpecialTile tile, SpecialTileType type)
	{
		foreach(Transform child in goNodeSpecialTile.transform)
		{
			if(!child.gameObject.activeSelf)
			{
				continue;
			}
			SpriteTile sprite = child.gameObject.GetComponent<SpriteTile>();
			if(sprite == null || sprite.IsDestory())
			{
				continue;
			}
			SpecialTile st = sprite.GetTile() as SpecialTile;
			if(st != null && st.GetSpecialType() == type && st.IsCoordEqualTo(tile))
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public GameObject GetSpecialTileObjectByTile(SpecialTile tile)
	{
		return GetSpecialObjectByType(tile, tile.GetSpecialType());
	}

	public GameObject GetCoveredTileSprite(CoveredTile tile)
	{
		foreach(Transform child in goNodeCoveredTile.transform)
		{
			if(!child.gameObject.activeSelf)
			{
				continue;
			}
			SpriteCoveredTile sprite = child.gameObject.GetComponent<SpriteCoveredTile>();
			if(sprite == null || sprite.IsDestory())
			{
				continue;
			}
			CoveredTile ct = sprite.GetCoveredTile();
			if(ct.GetTileType() == tile.GetTileType() && ct.IsCoordEqualTo(tile))
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public GameObject GetLivingTileSprite(LivingTile tile)
	{
		SpriteLiving sprite = findSprite<SpriteLiving>(goNodeLivingTile, tile);
		return sprite == null ? null : sprite.gameObject;
	}

	private GameObject getChangedTileSprite(TileBase tb)
	{
		if(tb is BallTile)
		{
			return GetBallByTile((BallTile)tb);
		}
		else if(tb is WallTile)
		{
			SpriteWall wall = findSprite<SpriteWall>(goNodeWall, tb);
			return wall == null ? null : wall.gameObject;
		}
		else if(tb is JellyTile)
		{
			SpriteJellyTile jelly = findSprite<SpriteJellyTile>(goNodeJellyTile, tb);
			return jelly == null ? null : jelly.gameObject;
		}
		else if(tb is SpecialTile)
		{
			return GetSpecialTileObjectByTile((SpecialTile)tb);
		}
		else if(tb is CoveredTile)
		{
			return GetCoveredTileSprite((CoveredTile)tb);
		}
		else if(tb is LivingTile)
		{
			return GetLivingTileSprite((LivingTile)tb);
		}
		return null;
	}

	/// <summary>
	/// Detached first, so the layer no longer lists it while the pool takes it back.
	/// </summary>
	private void removeSprite(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		go.transform.parent = null;
		ObjectPoolManager.DestroyPooled(go);
	}

	public void UpdateSkin()
	{
		foreach(Transform child in goNodeBoardTile.transform)
		{
			SpriteTile sprite = child.gameObject.GetComponent<SpriteTile>();
			if(sprite != null && sprite.GetTile() != null)
			{
				sprite.SetTile(sprite.GetTile());
			}
		}
		_edgeCreator.Init(_logic._board, goNodeBoardEdge, goNodeActiveArea);
	}
	#endregion

	#region input feedback
	public Vector3 GetLocalTouchPos(Vector3 worldPos)
	{
		return goNodeBoardTile.transform.InverseTransformPoint(worldPos);
	}

	public bool IsTileEmpty(TileBase tile)
	{
		return _logic._board.IsBoardTileEmpty(tile);
	}

	public PreStepResult PreStep(GameObject goPicked, GameObject goTarget)
	{
		TileBase tilePicked = goPicked.GetComponent<SpriteTile>().GetTile();
		TileBase tileTarget = goTarget.GetComponent<SpriteTile>().GetTile();
		PreStepResult result = _logic.PreStep(tilePicked, tileTarget);
		drawPreStepPath(result);
		return result;
	}

	public PreStepResult PreStepStickGrenade(GameObject goPicked, GameObject goTarget)
	{
		TileBase tilePicked = goPicked.GetComponent<SpriteTile>().GetTile();
		TileBase tileTarget = goTarget.GetComponent<SpriteTile>().GetTile();
		PreStepResult result = _logic.PreStepStickGrenade(tilePicked, tileTarget);
		drawPreStepPath(result);
		return result;
	}

	/// <summary>
	/// Draws the path and greys the jelly under it; ClearPreStepPath turns the jelly back.
	/// </summary>
	private void drawPreStepPath(PreStepResult result)
	{
		_movePathMgr.DrawPreStepPath(result);
		foreach(PathSegment ps in result.lstPathSegment)
		{
			foreach(TileBase tb in ps.lstPath)
			{
				SpriteJellyTile jelly = findSprite<SpriteJellyTile>(goNodeJellyTile, tb);
				if(jelly != null)
				{
					jelly.setPath(true);
				}
			}
		}
	}

	public void ClearPreStepPath()
	{
		_movePathMgr.ClearPreStepPath(false);
	}

	/// <summary>
	/// Outlines the cells the picked tile can reach; false removes the outline.
	/// </summary>
	public void ActiveMoveArea(bool isActive, TileBase tilePicked)
	{
		if(isActive)
		{
			_edgeCreator.CreateActiveMoveAreaEdge(_logic.GetMoveArea(tilePicked));
		}
		else
		{
			_edgeCreator.ClearActiveMoveAreaEdge();
		}
	}

	public void ShowDragAssistantAxis(Vector3 pos, bool isCanGo)
	{
		goDragAssistantAxis.SetActive(true);
		goDragAssistantAxis.transform.localPosition = new Vector3(pos.x, pos.y, goDragAssistantAxis.transform.localPosition.z);
		goAxisCanGo.SetActive(isCanGo);
		goAxisCanNotGo.SetActive(!isCanGo);
	}

	public void HideDragAssistantAxis()
	{
		goDragAssistantAxis.SetActive(false);
	}

	/// <summary>
	/// A copy of the dragged piece follows the finger; the piece itself stays on its cell.
	/// </summary>
	public void ShowDragTile(Vector3 pos, TileBase tile)
	{
		if(_goDragTile == null)
		{
			_goDragTile = createPreviewSprite(tile);
			if(_goDragTile == null)
			{
				return;
			}
			SpriteBall ball = _goDragTile.GetComponent<SpriteTile>() as SpriteBall;
			if(ball != null)
			{
				ball.SetDragState();
			}
		}
		_goDragTile.transform.localPosition = new Vector3(pos.x, pos.y, -30f);
	}

	public void HideDragTile()
	{
		if(_goDragTile != null)
		{
			Destroy(_goDragTile);
			_goDragTile = null;
		}
	}

	public void ShowBallDestinationAt(Vector3 pos, TileBase tilePicked)
	{
		HideBallDestination();
		_goBallDestination = createPreviewSprite(tilePicked);
		if(_goBallDestination == null)
		{
			return;
		}
		_goBallDestination.transform.localPosition = pos;
		// The kind is read from the sprite the preview carries, so a pooled preview gains no other kind.
		SpriteTile sprite = _goBallDestination.GetComponent<SpriteTile>();
		SpriteBall ball = sprite as SpriteBall;
		SpriteBomb bomb = sprite as SpriteBomb;
		SpriteStickGrenade grenade = sprite as SpriteStickGrenade;
		if(ball != null)
		{
			ball.SetDestinationStat();
		}
		else if(bomb != null)
		{
			bomb.SetDestinationStat((SpecialTile)tilePicked);
		}
		else if(grenade != null)
		{
			grenade.SetDestinationStat((SpecialTile)tilePicked);
		}
	}

	public void HideBallDestination()
	{
		if(_goBallDestination != null)
		{
			Destroy(_goBallDestination);
			_goBallDestination = null;
		}
	}

	/// <summary>
	/// A non-clickable sprite of the picked piece in the effect layer, not pooled, so the board's
	/// pooled sprites never come back unclickable.
	/// </summary>
	private GameObject createPreviewSprite(TileBase tile)
	{
		GameObject go = null;
		if(tile is BallTile)
		{
			go = NGUITools.AddChild(goEffectNode, _factory.prefabBallTile);
			SpriteBall view = go.GetComponent<SpriteBall>();
			view.Init();
			view.SetBall((BallTile)tile);
			view.SetIsClickable(false);
		}
		else if(tile is SpecialTile && ((SpecialTile)tile).IsBomb())
		{
			go = NGUITools.AddChild(goEffectNode, _factory.prefabBomb);
			SpriteBomb view = go.GetComponent<SpriteBomb>();
			view.Init();
			view.SetBomb((SpecialTile)tile);
			view.SetIsClickable(false);
		}
		else if(tile is SpecialTile && ((SpecialTile)tile).IsStickGrenade())
		{
			go = NGUITools.AddChild(goEffectNode, _factory.prefabStickGrenade);
			SpriteStickGrenade view = go.GetComponent<SpriteStickGrenade>();
			view.Init();
			view.SetStickGrenade((SpecialTile)tile);
			view.SetIsClickable(false);
		}
		return go;
	}

	public void ShowPathStopAnim(Vector3 worldPos)
	{
		GameObject go = NGUITools.AddChild(goEffectNode, prefabPathStop);
		go.transform.position = worldPos;
		Destroy(go, 0.8f);
	}

	public void ShowEffectRing(Vector3 pos)
	{
		GameObject go = ObjectPoolManager.CreatePooled(goEffectNode, prefabEffectRing, true);
		go.transform.localPosition = pos;
		ObjectPoolManager.DestroyPooled(go, 0.8f);
	}

	/// <summary>
	/// Ends the shake that the pre-step gives the balls it would clear.
	/// </summary>
	public void RestoreAllBallAnim()
	{
		foreach(Transform child in goNodeBall.transform)
		{
			SpriteBall ball = child.gameObject.GetComponent<SpriteBall>();
			if(ball != null && !ball.IsDestory())
			{
				ball.SetDefaultAnim();
			}
		}
	}

	public void SetScreenClickable(bool isClickable)
	{
		goCollider.SetActive(!isClickable);
	}
	#endregion

	#region state used by the tools and the skill
	public GameLogic GetLogic()
	{
		return _logic;
	}

	public StageConfig GetStageConfig()
	{
		return _stageConfig;
	}

	public StepResult GetStepResult()
	{
		return _stepResult;
	}

	public void SetStepResult(StepResult result)
	{
		_stepResult = result;
	}

	public void SetFreezeNewBall(bool isFreeze)
	{
		_isFreezeNewBall = isFreeze;
	}

	public bool GetStopperBlock()
	{
		return _isStopperBlock;
	}

	/// <summary>
	/// The next spawn is held back once; the stopper is removed then.
	/// </summary>
	public void SetStopperBlock()
	{
		_isStopperBlock = true;
	}

	public void SetSkillClear()
	{
		_isSkillClear = true;
	}

	public List<BallTile> GetSuggestionBalls()
	{
		if(_logic == null)
		{
			return null;
		}
		return _logic.GetSuggestionBalls();
	}

	public void UpdateNextBalls()
	{
		uiNextTileManager.UpdateNextTiles(_logic.getNextGenerateTiles());
	}
	#endregion

	#region step
	/// <summary>
	/// Moves the picked ball, bomb or grenade to the target's cell, then plays the step.
	/// </summary>
	public void Step(GameObject goPicked, GameObject goTarget)
	{
		SpriteMovableTile picked = goPicked.GetComponent<SpriteMovableTile>();
		TileBase tileFrom = picked.GetTile();
		TileBase tileTo = goTarget.GetComponent<SpriteTile>().GetTile();

		SetScreenClickable(false);
		ActiveMoveArea(false, null);
		HideDragAssistantAxis();
		HideDragTile();

		_logic.SaveLastStep();
		StepResult sr = null;
		if(tileFrom is BallTile)
		{
			sr = _logic.StepBall((BallTile)tileFrom, tileTo);
		}
		else
		{
			sr = _logic.StepSpecialTile((SpecialTile)tileFrom, tileTo);
		}

		if(sr == null)
		{
			// No path: the saved step is dropped again and the piece stays where it is.
			_logic._lstLastStep.RemoveAt(_logic._lstLastStep.Count - 1);
			picked.SetUnselectedStat();
			ClearPreStepPath();
			SetScreenClickable(true);
			return;
		}

		_stageLog.AddStageStep();
		_stepResult = sr;

		// The sprite takes the moved tile's data, so later lookups by cell and type find it.
		picked.SetUnselectedStat();
		if(picked is SpriteBall)
		{
			((SpriteBall)picked).SetBallData((BallTile)sr.tileTo);
		}
		else if(picked is SpriteStickGrenade)
		{
			SpriteStickGrenade grenade = (SpriteStickGrenade)picked;
			grenade.SetPos(sr.tileTo);
			grenade.SetStickGrenade(grenade.GetStickGrenade());
		}
		else if(picked is SpriteBomb)
		{
			SpriteBomb bomb = (SpriteBomb)picked;
			SpecialTile movedBomb = _logic._board.GetBomb(sr.tileTo.GetX(), sr.tileTo.GetY());
			bomb.SetPos(sr.tileTo);
			if(movedBomb != null)
			{
				bomb.SetBomb(movedBomb);
			}
			else
			{
				bomb.SetBomb(bomb.GetBomb());
			}
		}

		// The drawn path fades behind the piece while it moves.
		if(goEffectPathNode.transform.childCount > 0)
		{
			_movePathMgr.ClearPreStepPath(true);
		}
		else
		{
			ClearPreStepPath();
		}

		float moveTime = picked.MoveToEx(GetPosByTile(sr.tileTo), sr.lstPathSegment, sr.clearResult, null);
		StartCoroutine(playStepAfterMove(sr, moveTime));
	}

	private IEnumerator playStepAfterMove(StepResult sr, float moveTime)
	{
		yield return new WaitForSeconds(moveTime);
		PlayStepAnimation(sr);
	}

	public void PlayStepAnimation(StepResult sr)
	{
		DelayPlayStepAnimation(0f, sr);
	}

	public void DelayPlayStepAnimation(float delay, StepResult sr)
	{
		SetScreenClickable(false);
		StartCoroutine(playStep(sr, delay));
	}

	/// <summary>
	/// Plays the clear of a step, then, when nothing was cleared and the spawn is neither frozen
	/// nor stopped, the spawn of new tiles and the board's own moves.
	/// </summary>
	private IEnumerator playStep(StepResult sr, float delay)
	{
		if(delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		float t = playResult(sr, true);
		yield return new WaitForSeconds(t);

		AchievementManager.Instance().CheckElementInClearResult(sr.clearResult, _isSkillClear);
		AchievementManager.Instance().CheckComboRecord(_logic.GetCombo());
		_isSkillClear = false;

		if(_logic.getGameStatus() == WZLZGameStatus.InProgress && !isBallCleared(sr.clearResult) && !_isFreezeNewBall)
		{
			if(_isStopperBlock)
			{
				// The stopper takes this spawn; only the windmills turn.
				_isStopperBlock = false;
				_boardAnimMgr.StopperRemoveAnim();
				StepResult windResult = _logic.WindStep();
				float windTime = playResult(windResult, false);
				yield return new WaitForSeconds(windTime);
			}
			else
			{
				yield return StartCoroutine(playAfterStep(true));
			}
		}
		_isFreezeNewBall = false;

		finishTurn();
	}

	/// <summary>
	/// New tiles fall from the next-tile conduit; with isAutoStep the board then moves its
	/// conveyors, windmills, creatures and clouds, and an ink bottle spreads.
	/// </summary>
	private IEnumerator playAfterStep(bool isAutoStep)
	{
		float conduitTime = uiNextTileManager.PlayConduitAnim(goEffectNode);
		StepResult after = _logic.AfterStep(isOpenDifficultyAssistant());
		yield return new WaitForSeconds(conduitTime);

		float fallTime = createNewTiles(after.lstNewTiles);
		yield return new WaitForSeconds(fallTime);

		float t = playResult(after, false);
		UpdateNextBalls();
		yield return new WaitForSeconds(t);

		if(!isAutoStep || _logic.getGameStatus() != WZLZGameStatus.InProgress)
		{
			yield break;
		}

		StepResult auto = _logic.AutoStep();
		float moveTime = moveLivingAndCloud();
		float autoTime = playResult(auto, false);
		yield return new WaitForSeconds(Mathf.Max(moveTime, autoTime));

		List<SpecialTile> lstInkBottle = new List<SpecialTile>();
		List<SpecialTile> lstNewInk = _logic.generateAllInk(ref lstInkBottle);
		if(lstNewInk != null)
		{
			_boardAnimMgr.PlayInkBottleAnim(lstInkBottle);
			foreach(SpecialTile ink in lstNewInk)
			{
				GameObject go = createTileSprite(ink);
				go.GetComponent<SpriteTile>().PlaySpriteAnimation(SpriteAnimationType.Open, 0.2f);
			}
			yield return new WaitForSeconds(0.8f);
		}
	}

	/// <summary>
	/// Each new tile falls from its slot of the next-tile panel onto its cell.
	/// </summary>
	private float createNewTiles(List<TileBase> lstNewTiles)
	{
		GameObject[] slots = new GameObject[] { uiNextTileManager.goNextBall1, uiNextTileManager.goNextBall2, uiNextTileManager.goNextBall3 };
		float duration = 0.5f;
		for(int i = 0; i < lstNewTiles.Count; i++)
		{
			TileBase tb = lstNewTiles[i];
			GameObject go = createTileSprite(tb);
			if(go == null)
			{
				continue;
			}
			Vector3 fromPos = slots[i % slots.Length].transform.position;
			Vector3 toPos = go.transform.localPosition;
			if(tb is LivingTile && ((LivingTile)tb).GetLivingType() == LivingTileType.BigGuy)
			{
				toPos = GameSceneFactory.GetBigGuyPos((LivingTile)tb);
			}
			go.GetComponent<SpriteTile>().FallTo(fromPos, toPos, duration, null);
		}
		return lstNewTiles.Count > 0 ? duration : 0f;
	}

	private float moveLivingAndCloud()
	{
		float t = 0f;
		foreach(Transform child in goNodeLivingTile.transform)
		{
			SpriteLiving living = child.gameObject.GetComponent<SpriteLiving>();
			if(living != null && child.gameObject.activeSelf && !living.IsDestory() && !living.IsDead())
			{
				t = Mathf.Max(t, living.MoveToNewPos());
			}
		}
		foreach(Transform child in goNodeCoveredTile.transform)
		{
			SpriteCoveredTile covered = child.gameObject.GetComponent<SpriteCoveredTile>();
			if(covered != null && child.gameObject.activeSelf && !covered.IsDestory())
			{
				t = Mathf.Max(t, covered.MoveToNewPos());
			}
		}
		return t;
	}

	/// <summary>
	/// Plays the conveyor and windmill changes and the clear of one logic result and counts it in
	/// the score, the goals and the skill power. Returns the time the animation takes.
	/// </summary>
	private float playResult(StepResult sr, bool isPlayerStep)
	{
		float t = 0f;
		if(sr.lstConveyorChangeResult.Count > 0)
		{
			_boardAnimMgr.PlayConveyorAnim();
			t = Mathf.Max(t, playChangeResults(sr.lstConveyorChangeResult));
		}
		if(sr.lstWindmillChangeResult.Count > 0)
		{
			foreach(Transform child in goNodeSpecialTile.transform)
			{
				SpriteWindmill windmill = child.gameObject.GetComponent<SpriteTile>() as SpriteWindmill;
				if(windmill != null && child.gameObject.activeSelf)
				{
					windmill.PlayBlowAnim();
				}
			}
			t = Mathf.Max(t, playChangeResults(sr.lstWindmillChangeResult));
		}

		if(sr.clearResult != null)
		{
			chargeSkillPower(sr.clearResult);
			t = Mathf.Max(t, playClearResult(sr.clearResult));
			_logic.AddScore(sr, isPlayerStep);
		}
		_boardAnimMgr.UpdateSpaceBomb(_logic._board);

		updateScore();
		if(isPlayerStep)
		{
			showCombo(_logic.GetCombo());
		}
		stageGoalsPanel.UpdateGoal(_logic._stageGoal.lstClearGoal, onResidualGoals);
		return t;
	}

	/// <summary>
	/// The sprites of the moved tiles are taken away first for every change, then built again at
	/// the new cells, so one change's new sprite is never taken for another's old one.
	/// </summary>
	private float playChangeResults(List<ChangeResult> lstChange)
	{
		foreach(ChangeResult cr in lstChange)
		{
			removeChangedSprites(cr);
		}
		foreach(ChangeResult cr in lstChange)
		{
			createChangedSprites(cr);
		}
		return 0.6f;
	}

	private void removeChangedSprites(ChangeResult cr)
	{
		List<TileBase> lstClear = new List<TileBase>();
		lstClear.AddRange(cr.lstClearWallTile);
		lstClear.AddRange(cr.lstClearBall);
		lstClear.AddRange(cr.lstClearJelly);
		lstClear.AddRange(cr.lstClearBomb);
		lstClear.AddRange(cr.lstClearCovered);
		lstClear.AddRange(cr.lstClearLiving);
		// Looked up all before any is removed, since lookups skip removed sprites anyway.
		List<GameObject> lstSprite = new List<GameObject>();
		foreach(TileBase tb in lstClear)
		{
			lstSprite.Add(getChangedTileSprite(tb));
		}
		foreach(GameObject go in lstSprite)
		{
			removeSprite(go);
		}
	}

	private void createChangedSprites(ChangeResult cr)
	{
		List<TileBase> lstNew = new List<TileBase>();
		lstNew.AddRange(cr.lstNewWallTile);
		lstNew.AddRange(cr.lstNewBall);
		lstNew.AddRange(cr.lstNewJelly);
		lstNew.AddRange(cr.lstNewBomb);
		lstNew.AddRange(cr.lstNewCovered);
		lstNew.AddRange(cr.lstNewLiving);
		foreach(TileBase tb in lstNew)
		{
			GameObject go = createTileSprite(tb);
			if(go != null)
			{
				go.GetComponent<SpriteTile>().PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
	}

	/// <summary>
	/// The swap of the change-place tool: the two cells' sprites change places.
	/// </summary>
	public void ClearAndChangeEachOther(TileBase firstTile, TileBase lastTile, ChangeResult changeResult)
	{
		removeChangedSprites(changeResult);
		createChangedSprites(changeResult);
	}

	/// <summary>
	/// Plays a clear and the bomb waves chained to it, each wave after the explosions of the one
	/// before. Returns the time of the whole chain.
	/// </summary>
	private float playClearResult(ClearResult cr)
	{
		float delay = 0f;
		ClearResult crWave = cr;
		while(crWave != null)
		{
			if(delay <= 0f)
			{
				playClearWave(crWave);
			}
			else
			{
				StartCoroutine(delayPlayClearWave(crWave, delay));
			}
			if(crWave.bombClearResult == null)
			{
				break;
			}
			delay += _boardAnimMgr.GetBombExplodeTime(crWave.lstExplodeBomb);
			crWave = crWave.bombClearResult;
		}
		return delay + SpriteTile.ShankeAndGoneAnimDurtion;
	}

	private IEnumerator delayPlayClearWave(ClearResult cr, float delay)
	{
		yield return new WaitForSeconds(delay);
		chargeSkillPower(cr);
		playClearWave(cr);
	}

	private void playClearWave(ClearResult cr)
	{
		_boardAnimMgr.DestroyBall(cr.lstBall, true);
		_boardAnimMgr.AttackWalls(cr.lstWallTile);
		_boardAnimMgr.AttackJellys(cr.lstJelly);
		_boardAnimMgr.UpdateCoveredTile(cr.lstCoveredTile);
		_boardAnimMgr.AttackLiving(cr.lstBeAttackedLivingTile);
		_boardAnimMgr.AttackSpeicalTile(cr.lstSpecialTile, cr.lstBeAttackedSpecialTile, true);
		_boardAnimMgr.BombExplode(cr.lstExplodeBomb, cr.bombClearResult);
		_boardAnimMgr.UpdateDeadLiving(true);

		// Grenades and space bombs made by this clear.
		foreach(SpecialTile st in cr.lstNewSpecialTile)
		{
			GameObject go = createTileSprite(st);
			if(go == null)
			{
				continue;
			}
			SpriteStickGrenade grenade = go.GetComponent<SpriteTile>() as SpriteStickGrenade;
			if(grenade != null)
			{
				_boardAnimMgr.MixGrenade(grenade, true);
			}
			else
			{
				go.GetComponent<SpriteTile>().PlaySpriteAnimation(SpriteAnimationType.Open, 0.3f);
			}
		}
	}

	/// <summary>
	/// One unit of skill power for each cleared ball, flying from where the ball was.
	/// </summary>
	private void chargeSkillPower(ClearResult cr)
	{
		List<Vector3> lstPos = new List<Vector3>();
		foreach(BallTile ball in cr.lstBall)
		{
			GameObject go = GetBallByTile(ball);
			if(go != null)
			{
				lstPos.Add(go.transform.position);
			}
		}
		if(lstPos.Count > 0)
		{
			_gameSkill.ChargePower(lstPos);
		}
	}

	private bool isBallCleared(ClearResult cr)
	{
		return cr != null && cr.lstBall != null && cr.lstBall.Count > 0;
	}

	/// <summary>
	/// On a Normal stage the player has failed often enough, the spawn may be placed next to the
	/// suggested balls; the chance grows with each further fail up to the stage's maximum.
	/// </summary>
	private bool isOpenDifficultyAssistant()
	{
		if(_difficulty != WZLZStageDifficulty.Normal)
		{
			return false;
		}
		int failTimes = _dataMgr.GameData.GetFailTimes();
		if(failTimes < _stageConfig.assistantStartLimit)
		{
			return false;
		}
		float chance = Mathf.Min(_stageConfig.assistantChance * (failTimes - _stageConfig.assistantStartLimit + 1), _stageConfig.assistantMaxChance);
		return UnityEngine.Random.Range(0f, 1f) < chance;
	}

	private void updateScore()
	{
		int score = _logic.GetScore();
		if(_stageConfig.stageMode == WZLZStageMode.Endless)
		{
			uiEndlessMode.UpdateScore(score);
			uiEndlessMode.uiEndlessGoal.UpdateScore(score);
		}
		else
		{
			uiScoreProgress.UpdateScore(score);
		}
	}

	private void showCombo(int combo)
	{
		if(combo < 2)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, prefabDialogGameCombo);
		go.GetComponent<DialogGameCombo>().Show(combo, 1.0f);
	}

	/// <summary>
	/// Called by the goal panel when few goal units are left; those goals are shaken now and then.
	/// </summary>
	private void onResidualGoals(List<WZLZStageClearGoal> lstResidualGoal, float delayPlay)
	{
		_lstResidualGoal = lstResidualGoal;
		Invoke("PlayShakeResidualGoals", delayPlay);
	}

	public void PlayShakeResidualGoals()
	{
		if(_lstResidualGoal == null)
		{
			return;
		}
		foreach(WZLZStageClearGoal goal in _lstResidualGoal)
		{
			if(goal.value <= 0)
			{
				continue;
			}
			GameObject goIcon = stageGoalsPanel.GetGoal(goal.type);
			if(goIcon == null)
			{
				continue;
			}
			Animator ani = goIcon.transform.parent.GetComponent<Animator>();
			if(ani != null)
			{
				ani.Play("Shake");
			}
		}
	}

	/// <summary>
	/// A sprite that flew to the goal panel flashes its goal there.
	/// </summary>
	public void FlyAnimateCallBack(SpriteTile st)
	{
		stageGoalsPanel.PlayClearGoalAnimate(st, goEffectNode);
	}

	/// <summary>
	/// Ends a turn: win or lose, or hands the board back to the player. With no ball left to move,
	/// new tiles come in at once.
	/// </summary>
	private void finishTurn()
	{
		UpdateNextBalls();
		if(_isGameOver)
		{
			return;
		}
		WZLZGameStatus status = _logic.getGameStatus();
		if(status == WZLZGameStatus.Win)
		{
			onGameWin();
		}
		else if(status == WZLZGameStatus.Lose)
		{
			onGameLose();
		}
		else if(!_logic.HasBallToOperate())
		{
			StartCoroutine(playSpawnForNoBall());
		}
		else
		{
			SetScreenClickable(true);
		}
	}

	private IEnumerator playSpawnForNoBall()
	{
		yield return StartCoroutine(playAfterStep(false));
		finishTurn();
	}
	#endregion

	#region time limit
	private void onTimeUpdate(float remain)
	{
		lblRemainTime.text = UILogicTools.GetSecToTimeStr(remain);
	}

	/// <summary>
	/// Time up loses at once: the skill offer frees cells (DialogUseSkill) and nothing gives time
	/// back, so it is only made for a full board, where the logic has stopped the clock.
	/// </summary>
	private void onTimeOver()
	{
		if(_isGameOver || _logic.getGameStatus() == WZLZGameStatus.Win)
		{
			return;
		}
		SetScreenClickable(false);
		showLoseDialog();
	}
	#endregion

	#region win and lose
	private void onGameWin()
	{
		_isGameOver = true;
		SetScreenClickable(false);
		GameLogicTimer.sharedGameLogicTimer().Stop();
		stageGoalsPanel.PlayGoalsCompleteAnim();
		StartCoroutine(showWinDialog(1.5f));
	}

	/// <summary>
	/// The record is saved before the dialog opens; the dialog gets the record as it was before
	/// this win, which tells it whether this is a first clear.
	/// </summary>
	private IEnumerator showWinDialog(float delay)
	{
		yield return new WaitForSeconds(delay);

		int score = _logic.GetScore();
		WZLZStageRecord oldRecord = copyRecord(_dataMgr.GetStageRecord(_stageConfig.id));

		if(_difficulty == WZLZStageDifficulty.TestCase)
		{
			GameObject goResult = TTPTools.createDialogObject(gameObject, prefabDialogGameResult, PlayerMapDefine.DIALOG_ZPOS);
			goResult.transform.localScale = Vector3.one;
			goResult.GetComponent<DialogGameResult>().Show(true, score, false, _stageConfig.id, backToMap);
		}
		else
		{
			saveStageRecord(score, oldRecord);
			if(_difficulty == WZLZStageDifficulty.Branch)
			{
				GameObject goWin = TTPTools.createDialogObject(gameObject, prefabDialogBranchWin, PlayerMapDefine.DIALOG_ZPOS);
				goWin.transform.localScale = Vector3.one;
				goWin.GetComponent<DialogBranchWin>().Show(_stageConfig, _difficulty, oldRecord, score, backToMap, restartAfterClose, jumpNextStageAfterClose);
			}
			else
			{
				GameObject goWin = TTPTools.createDialogObject(gameObject, prefabDialogGameWin, PlayerMapDefine.DIALOG_ZPOS);
				goWin.transform.localScale = Vector3.one;
				goWin.GetComponent<DialogGameWin>().Show(_stageConfig, _difficulty, oldRecord, score, backToMap, restartAfterClose, jumpNextStageAfterClose);
			}
		}

		// After the dialog, which marks a first clear in the data manager.
		_stageLog.SetStageEndLog(_logic._board.GetEmptyTiles().Count, PlayerStageLogManager.WZLZGameEndType.Sucess);
	}

	private WZLZStageRecord copyRecord(WZLZStageRecord rec)
	{
		if(rec == null)
		{
			return null;
		}
		WZLZStageRecord copy = new WZLZStageRecord();
		copy.id = rec.id;
		copy.star = rec.star;
		copy.bestScore = rec.bestScore;
		copy.hard = rec.hard;
		copy.superStar = rec.superStar;
		return copy;
	}

	private void saveStageRecord(int score, WZLZStageRecord oldRecord)
	{
		WZLZStageRecord rec = new WZLZStageRecord();
		rec.id = _stageConfig.id;
		rec.bestScore = score;
		rec.star = 0;
		rec.hard = _difficulty == WZLZStageDifficulty.Hard;
		rec.superStar = _difficulty == WZLZStageDifficulty.SuperStar;

		if(_difficulty == WZLZStageDifficulty.Normal || _difficulty == WZLZStageDifficulty.Branch)
		{
			// At least one star for a win, more for the score thresholds of the stage.
			rec.star = 1;
			if(score >= _stageConfig.star2)
			{
				rec.star = 2;
			}
			if(score >= _stageConfig.star3)
			{
				rec.star = 3;
			}
		}

		if(_difficulty == WZLZStageDifficulty.Branch)
		{
			_dataMgr.CompleteBranchStage(rec);
		}
		else if(_difficulty == WZLZStageDifficulty.Normal && _stageConfig.id == _dataMgr.GetLastStageId())
		{
			_dataMgr.CompleteNewStage(rec);
		}
		else
		{
			_dataMgr.SetStageRecord(rec);
		}
	}

	/// <summary>
	/// A full board first offers the skill (filled: use it; not filled: buy it); giving up shows
	/// the lose dialog. Endless play ends with its result dialog.
	/// </summary>
	private void onGameLose()
	{
		SetScreenClickable(false);
		if(_stageConfig.stageMode == WZLZStageMode.Endless)
		{
			_isGameOver = true;
			_stageLog.SetStageEndLog(0, PlayerStageLogManager.WZLZGameEndType.Lose);
			GameObject go = TTPTools.createDialogObject(gameObject, prefabDialogEndlessModeFinish, PlayerMapDefine.DIALOG_ZPOS);
			go.transform.localScale = Vector3.one;
			go.GetComponent<DialogEndlessModeFinish>().Show(_stageConfig, _logic, backToMap);
			return;
		}

		bool isSkillLock = _stageConfig.id < WZLZDefine.UnLockSkillStage && _difficulty == WZLZStageDifficulty.Normal;
		if(isSkillLock || _difficulty == WZLZStageDifficulty.TestCase)
		{
			showLoseDialog();
			return;
		}

		_isWaitSkillChoice = true;
		if(_gameSkill.SkillIsFill())
		{
			_gameSkill.ShowUseSkill(useSkillInLose, giveUpSkillInLose);
		}
		else
		{
			_gameSkill.ShowBuySkill(useSkillInLose, giveUpSkillInLose);
		}
	}

	private void useSkillInLose()
	{
		_isWaitSkillChoice = false;
		SetScreenClickable(true);
		_gameSkill.SelectSkill();
		// The logic stopped the clock of a TimeLimit stage on the full board; as play goes on, so
		// does the clock, from what remained (Stop keeps it).
		if(_stageConfig.stageMode == WZLZStageMode.TimeLimit)
		{
			GameLogicTimer timer = GameLogicTimer.sharedGameLogicTimer();
			timer.StartCountDown(timer.GetCurrentRemain(), onTimeUpdate, onTimeOver);
		}
	}

	private void giveUpSkillInLose()
	{
		// The offer dialog also closes after a use or a buy; only a real give-up ends the game.
		if(!_isWaitSkillChoice)
		{
			return;
		}
		_isWaitSkillChoice = false;
		showLoseDialog();
	}

	private void showLoseDialog()
	{
		_isGameOver = true;
		GameLogicTimer.sharedGameLogicTimer().Stop();
		_stageLog.SetStageEndLog(_logic._board.GetEmptyTiles().Count, PlayerStageLogManager.WZLZGameEndType.Lose);
		if(_difficulty == WZLZStageDifficulty.TestCase)
		{
			GameObject goResult = TTPTools.createDialogObject(gameObject, prefabDialogGameResult, PlayerMapDefine.DIALOG_ZPOS);
			goResult.transform.localScale = Vector3.one;
			goResult.GetComponent<DialogGameResult>().Show(false, _logic.GetScore(), false, _stageConfig.id, backToMap);
			return;
		}
		GameObject go = TTPTools.createDialogObject(gameObject, prefabDialogGameLose, PlayerMapDefine.DIALOG_ZPOS);
		go.transform.localScale = Vector3.one;
		go.GetComponent<DialogGameLose>().Show(_stageConfig, backToMap, restartAfterClose);
	}

	private void backToMap()
	{
		popGameScene(PopGameOption.StayInBigMap);
	}

	private void restartAfterClose()
	{
		popGameScene(PopGameOption.RestartGameAfterClose);
	}

	private void jumpNextStageAfterClose()
	{
		popGameScene(PopGameOption.JumpNextStageAfterClose);
	}

	/// <summary>
	/// The map reads the option when it resumes.
	/// </summary>
	private void popGameScene(int option)
	{
		WZLZSceneManager.PopGameSceneOption = option;
		WZLZSceneManager.SharedSceneManager().PopGameScene();
	}
	#endregion

	#region in-game menu
	public void RestartGame()
	{
		_isGameOver = true;
		_stageLog.SetStageEndLog(_logic._board.GetEmptyTiles().Count, PlayerStageLogManager.WZLZGameEndType.Restart);
		restartAfterClose();
	}

	public void QuitGame()
	{
		_isGameOver = true;
		_stageLog.SetStageEndLog(_logic._board.GetEmptyTiles().Count, PlayerStageLogManager.WZLZGameEndType.Quit);
		backToMap();
	}

	/// <summary>
	/// Debug menu: wins the stage as it stands.
	/// </summary>
	public void SkipToWin()
	{
		if(_isGameOver)
		{
			return;
		}
		onGameWin();
	}
	#endregion
}
