/*
 * Turns presses, releases, drags and clicks on the board into selection state and moves passed to
 * the scene controller. The class holds one selected movable tile, one selected stick grenade, the
 * board tile a drag last reached, and flags for whether the latest path preview found a route.
 * Press-down handlers preview a route with PreStep or PreStepStickGrenade, and drag handlers
 * refresh that preview tile by tile. Release handlers then call Step, show a stop animation, or
 * drop the selection, and the operation type from the option data decides whether one release
 * commits or two releases on the same target are needed. While a tool or the skill is selected,
 * presses and releases resolve to the board tile under the last touch and either use the item
 * there or cancel it. Init must run first, because every handler relies on the controller and
 * options it stores.
 */
using UnityEngine;
using WuZiLianZhu;
using KGFUtils;

public class WZLZGameOperation{
	private WZLZGameSceneController _sceneController;
	private OptionData _option;
	/// <summary>
	/// Last drag point in controller-local space, rewritten on every drag event and used to find
	/// the board tile under the finger.
	/// </summary>
	private Vector3 _currentPressTileDragingPos=Vector3.zero;
	/// <summary>
	/// Drag handlers set this on their first event and press-down handlers clear it, so a release
	/// can tell a tap from a drag.
	/// </summary>
	private bool _isStartDrag=false;
	/// <summary>
	/// Board tile the drag last landed on; a release after a drag steps to this tile rather than to
	/// the object the finger was released over.
	/// </summary>
	private TileBase _lastDragTilePos;
	/// <summary>
	/// Empty tile last pressed while a piece was selected; doEmptyTileOperatoin steps the movable
	/// tile to this tile, not to the released one.
	/// </summary>
	private GameObject _goLastDragEmpty;
	private GameObject _goSelectedMovableTile;
	/// <summary>
	/// In DoubleClick mode, the movable tile released once as a grenade target; a second release on
	/// the same tile commits.
	/// </summary>
	private GameObject _goDoubleClickFirstChoice;
	private bool _isSecondPressDownSameMovableTile=false;
	/// <summary>
	/// Outcome of the latest route preview for the selected movable tile; commit decisions read
	/// this flag instead of asking for a new preview.
	/// </summary>
	private bool _isPreStepMovaleTileCanGo=false;
	private GameObject _goSelectedStickGrenade;
	private bool _isSecondPressDownSameStickGrenade=false;
	private bool _isPreStepStickGrenadeCanGo=false;
	private bool _isStickGrenadeStepToStickGrenade=false;
	/// <summary>
	/// In DoubleClick mode, the empty tile picked by a first release; a second release on the same
	/// tile commits the move.
	/// </summary>
	private GameObject _goSelectedEmpty;
	/// <summary>
	/// Pending target for common-tile releases in DoubleClick mode and for OnNormalSpriteClick; a
	/// second hit on the same object commits.
	/// </summary>
	private GameObject _goSelectedObject;
	private GameToolBase _currentSelectedTool;
	/// <summary>
	/// Target waiting for a confirming click in movableTileClickWhenGrenadeIsSelected.
	/// </summary>
	private GameObject _goStickGrenadeTarget;

	public WZLZGameOperation(){
	}

	/// <summary>
	/// Returns the instance so creation and setup can be chained, and routes background clicks to
	/// cancelling the held tool.
	/// </summary>
	public WZLZGameOperation Init(WZLZGameSceneController controller){
		_sceneController=controller;
		_option=WZLZDataManager.Instance().OptionData;
		UIEventListener.Get(_sceneController.goBG).onClick=onBGClick;
		return this;
	}

	/// <summary>
	/// Clears only the movable-tile selection; the grenade selection, any tool and the preview
	/// flags stay as they are.
	/// </summary>
	public void Reset(){
		if(_goSelectedMovableTile!=null){
			_goSelectedMovableTile.GetComponent<SpriteMovableTile>().SetUnselectedStat();
			_goSelectedMovableTile=null;
		}
	}

	/// <summary>
	/// flag true means press down and false means release. Press down clears _isStartDrag, so the
	/// release counts as a tap unless a drag event arrives in between.
	/// </summary>
	public void OnEmptyTilePress(GameObject go,bool flag){
		if(flag){
			_isStartDrag=false;
			if(isSelectSkill()){
				dragSkill();
			}else{
				pressDownEmptyTile(go);
			}
		}else{
			pressUpEmptyTile(go);
		}
	}

	/// <summary>
	/// delta is not used; the drag helpers read the pointer from UICamera.lastWorldPosition. The
	/// skill highlight wins, then the movable tile, then the grenade.
	/// </summary>
	public void OnEmptyTileDrag(GameObject go,Vector2 delta){
		if(isSelectSkill()){
			dragSkill();
		}else if(_goSelectedMovableTile!=null){
			dragMovableTile();
		}else if(_goSelectedStickGrenade!=null){
			dragStickGrenade();
		}
	}

	/// <summary>
	/// Previews a route from the selected piece to the pressed empty tile and passes the result to
	/// ShowDragAssistantAxis. The movable tile is tried before the grenade, and nothing happens
	/// when neither is selected.
	/// </summary>
	void pressDownEmptyTile(GameObject go){
		if(_goSelectedMovableTile!=null){
			_goLastDragEmpty=go;
			PreStepResult result=_sceneController.PreStep(_goSelectedMovableTile,go);
			if(isPreStepCanGo(result)){
				_isPreStepMovaleTileCanGo=true;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,true);
			}else{
				_isPreStepMovaleTileCanGo=false;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
			}
		}else if(_goSelectedStickGrenade!=null){
			_goLastDragEmpty=go;
			PreStepResult result=_sceneController.PreStepStickGrenade(_goSelectedStickGrenade,go);
			if(isPreStepCanGo(result)){
				_isPreStepStickGrenadeCanGo=true;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,true);
			}else{
				_isPreStepStickGrenadeCanGo=false;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
			}
		}
	}

	/// <summary>
	/// Hides the drag aids first, then handles, in order: a finished drag, a held tool, and finally
	/// a tap interpreted by operation type.
	/// </summary>
	void pressUpEmptyTile(GameObject go){
		_sceneController.HideDragAssistantAxis();
		_sceneController.HideDragTile();
		if(_isStartDrag&&_goSelectedMovableTile!=null){
			pressUpMovableTileAfterDrag(_goSelectedMovableTile,false);
		}else if(_isStartDrag&&_goSelectedStickGrenade!=null){
			pressUpStickGrenadeAfterDrag(_goSelectedStickGrenade,false);
		}else{
			if(_currentSelectedTool!=null){
				// The tool target is recomputed from the last touch position, so it can differ
				// from go.
				GameObject targetTile=getCurrentDragTile();
				if(targetTile==null){
					CancelSelectTool(_currentSelectedTool);
				}else{
					_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
				}
			}else{
				// A tap on an empty tile drops pending double-click choices on other objects, so a
				// later confirm there starts over.
				_goDoubleClickFirstChoice=null;
				_goSelectedObject=null;
				if(_option.GetOperationType()==WZLZGameOperationType.OneClick){
					doEmptyTileOperatoin(go);
				}else if(_option.GetOperationType()==WZLZGameOperationType.DoubleClick){
					// Example: DoubleClick mode with a movable tile selected; the first release on
					// tile A with a route stores A, and a second release on A reaches here and
					// steps.
					if(_goSelectedEmpty==go){
						doEmptyTileOperatoin(go);
					}else if(_goSelectedStickGrenade!=null&&_isPreStepStickGrenadeCanGo){
						_goSelectedEmpty=go;
					}else if(_goSelectedMovableTile!=null&&_isPreStepMovaleTileCanGo){
						_goSelectedEmpty=go;
					}else{
						_sceneController.ClearPreStepPath();
						if(_goSelectedMovableTile!=null){
							_sceneController.ShowPathStopAnim(go.transform.position);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Commits using the stored preview flag. The movable tile goes to _goLastDragEmpty while the
	/// grenade goes to go, and the move area is turned off in every case.
	/// </summary>
	void doEmptyTileOperatoin(GameObject go){
		if(_goSelectedMovableTile!=null){
			if(_isPreStepMovaleTileCanGo){
				_sceneController.Step(_goSelectedMovableTile,_goLastDragEmpty);
				_goSelectedMovableTile=null;
			}else{
				_sceneController.ShowPathStopAnim(go.transform.position);
			}
		}else if(_goSelectedStickGrenade!=null){
			if(_isPreStepStickGrenadeCanGo){
				_sceneController.Step(_goSelectedStickGrenade,go);
				_goSelectedStickGrenade=null;
			}else{
				_sceneController.ShowPathStopAnim(go.transform.position);
			}
		}
		_sceneController.ActiveMoveArea(false,null);
	}

	/// <summary>
	/// While a tool is held, press down only refreshes the skill highlight and release uses or
	/// cancels the tool; piece selection is left alone.
	/// </summary>
	public void OnMovableTilePress(GameObject go,bool flag){
		if(flag){
			if(_currentSelectedTool!=null){
				if(isSelectSkill()){
					dragSkill();
				}
				return;
			}
			_isStartDrag=false;
			pressDownMovableTile(go);
		}else{
			if(_currentSelectedTool!=null){
				GameObject targetTile=getCurrentDragTile();
				if(targetTile==null){
					CancelSelectTool(_currentSelectedTool);
				}else{
					_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
				}
				return;
			}
			pressUpMovableTile(go);
		}
	}

	/// <summary>
	/// The movable-tile branch needs no selection check here, because dragMovableTile returns at
	/// once when nothing is selected.
	/// </summary>
	public void OnMovableTileDrag(GameObject go,Vector2 delta){
		if(isSelectSkill()){
			dragSkill();
		}else if(_goSelectedStickGrenade!=null){
			dragStickGrenade();
		}else{
			dragMovableTile();
		}
	}

	/// <summary>
	/// With a grenade selected, the pressed tile is treated as its target and previewed. Otherwise
	/// the press selects it, marks a second press on the same tile, or moves the selection from
	/// another tile. The effect ring is shown in every case.
	/// </summary>
	void pressDownMovableTile(GameObject go){
		_sceneController.ShowEffectRing(go.transform.localPosition);
		SpriteMovableTile movableTile=go.GetComponent<SpriteMovableTile>();
		if(_goSelectedStickGrenade!=null){
			PreStepResult result=_sceneController.PreStep(_goSelectedStickGrenade,go);
			if(isPreStepCanGo(result)){
				_isPreStepStickGrenadeCanGo=true;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,true);
			}else{
				_isPreStepStickGrenadeCanGo=false;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
			}
		}else if(_goSelectedMovableTile==null){
			_goSelectedMovableTile=go;
			_isSecondPressDownSameMovableTile=false;
			movableTile.SetSelectedStat(false);
			_sceneController.ActiveMoveArea(true,movableTile.GetTile());
		}else if(_goSelectedMovableTile==go){
			// Only recorded here; the deselect happens on release in pressUpMovableTileWithNoDrag.
			_isSecondPressDownSameMovableTile=true;
		}else{
			// The old tile's preview and selected look must be cleared before the new tile takes
			// the slot, or both would look selected.
			_sceneController.ClearPreStepPath();
			SpriteMovableTile spriteTile=_goSelectedMovableTile.GetComponent<SpriteMovableTile>();
			spriteTile.SetUnselectedStat();
			_goSelectedMovableTile=go;
			_isSecondPressDownSameMovableTile=false;
			movableTile.SetSelectedStat(false);
			_sceneController.ActiveMoveArea(true,movableTile.GetTile());
		}
	}

	/// <summary>
	/// Whether the finger was released over the selected tile itself is passed on, because that
	/// decides if a failed drop also drops the selection.
	/// </summary>
	void pressUpMovableTile(GameObject go){
		_sceneController.HideDragAssistantAxis();
		if(_isStartDrag){
			_sceneController.HideDragTile();
			if(_goSelectedMovableTile==go){
				pressUpMovableTileAfterDrag(go,true);
			}else{
				pressUpMovableTileAfterDrag(go,false);
			}
		}else{
			pressUpMovableTileWithNoDrag(go);
			return;
		}
	}

	/// <summary>
	/// Runs on every drag event. The drag ghost and alpha change apply even off the board; tile
	/// logic runs only when a board tile lies under the finger, with three cases: own tile,
	/// occupied tile, or empty tile.
	/// </summary>
	void dragMovableTile(){
		if(_goSelectedMovableTile==null){
			return;
		}
		Vector3 currentPos=UICamera.lastWorldPosition;
		Vector3 pressPos=_sceneController.GetLocalTouchPos(currentPos);
		_currentPressTileDragingPos=pressPos;
		TileBase currentDragTilePos=getTilePosByLocalPos(_currentPressTileDragingPos);
		SpriteMovableTile spriteTile=_goSelectedMovableTile.GetComponent<SpriteMovableTile>();
		TileBase spriteTilePos=spriteTile.GetTile();
		_sceneController.ShowDragTile(_currentPressTileDragingPos,spriteTilePos);
		spriteTile.SetAlphaWhenDrag();
		_isStartDrag=true;
		if(currentDragTilePos==null){
			return;
		}
		// Back over its own tile: no move is possible, so the preview and axis are removed.
		if(spriteTilePos.IsCoordEqualTo(currentDragTilePos)){
			_isPreStepMovaleTileCanGo=false;
			_lastDragTilePos=currentDragTilePos;
			_sceneController.ClearPreStepPath();
			_sceneController.HideDragAssistantAxis();
		}else if(!_sceneController.IsTileEmpty(currentDragTilePos)){
			TTPLogger.Log("!_sceneController.IsTileEmpty(tilePos): "+currentDragTilePos.GetCoordString());
			_lastDragTilePos=currentDragTilePos;
			_isPreStepMovaleTileCanGo=false;
			_sceneController.ClearPreStepPath();
			GameObject goBoardTile=_sceneController.GetBoardTileSpriteByTile(currentDragTilePos);
			if(goBoardTile!=null){
				_sceneController.ShowDragAssistantAxis(goBoardTile.transform.localPosition,false);
			}
		}else{
			GameObject goBoardTile=_sceneController.GetBoardTileSpriteByTile(currentDragTilePos);
			if(goBoardTile==null){
				Debug.LogWarning("");
				_isPreStepMovaleTileCanGo=false;
				return;
			}
			// Example: dragging a tile from (2,3) over empty (2,5) with a route sets the flag
			// true, so a release steps to (2,5).
			_goSelectedEmpty=goBoardTile;
			_lastDragTilePos=currentDragTilePos;
			PreStepResult result=_sceneController.PreStep(_goSelectedMovableTile,goBoardTile);
			if(result.lstPathSegment==null||result.lstPathSegment.Count==0){
				_isPreStepMovaleTileCanGo=false;
				_sceneController.ShowDragAssistantAxis(goBoardTile.transform.localPosition,false);
			}else{
				_isPreStepMovaleTileCanGo=true;
				_sceneController.ShowDragAssistantAxis(goBoardTile.transform.localPosition,true);
			}
		}
	}

	/// <summary>
	/// If a grenade is selected, the grenade path handles the release. Otherwise the tile commits
	/// when the last preview found a route, cancels when the drag ended over its own tile, or else
	/// plays the stop animation and the unreachable sound.
	/// </summary>
	void pressUpMovableTileAfterDrag(GameObject goMovableTile,bool isDragFromSelf=true){
		SpriteMovableTile movableTile=goMovableTile.GetComponent<SpriteMovableTile>();
		if(_goSelectedStickGrenade!=null){
			pressUpStickGrenadeAfterDrag(_goSelectedStickGrenade,false);
		}else if(_isPreStepMovaleTileCanGo){
			GameObject goTargetTile=_sceneController.GetBoardTileSpriteByTile(_lastDragTilePos);
			_sceneController.Step(goMovableTile,goTargetTile);
			_goSelectedMovableTile=null;
			SoundEffectManager.sharedSoundManager().PlaySoundEffect("Release",0.7f,0f);
		}else if(movableTile.GetTile().IsCoordEqualTo(_lastDragTilePos)){
			cancelSelect(_goSelectedMovableTile);
		}else{
			Debug.Log("onMovableTilePressUpAfterDrag(): "+_lastDragTilePos.GetCoordString());
			GameObject goTargetTile=_sceneController.GetBoardTileSpriteByTile(_lastDragTilePos);
			if(goTargetTile!=null){
				_sceneController.ShowPathStopAnim(goTargetTile.transform.position);
			}
			// Only a drag that started from the tile itself drops the selection; a drag begun over
			// an empty or common tile keeps it for another try.
			if(isDragFromSelf==true){
				cancelSelect(_goSelectedMovableTile);
				_goSelectedMovableTile=null;
			}
			SoundEffectManager.sharedSoundManager().PlaySoundEffect("Unreachable",0.7f,0f);
			_goSelectedEmpty=null;
			_isPreStepMovaleTileCanGo=false;
			_isSecondPressDownSameMovableTile=false;
			_isStartDrag=false;
		}
	}

	/// <summary>
	/// A second press on the same tile deselects it. With a grenade selected, the tapped tile is
	/// its target: OneClick steps at once if the preview succeeded, and DoubleClick needs two
	/// releases on the same tile.
	/// </summary>
	void pressUpMovableTileWithNoDrag(GameObject go){
		_goSelectedEmpty=null;
		_goSelectedObject=null;
		if(_currentSelectedTool!=null){
			GameObject targetTile=getCurrentDragTile();
			if(targetTile==null){
				CancelSelectTool(_currentSelectedTool);
			}else{
				_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
			}
		}else{
			if(_isSecondPressDownSameMovableTile==true){
				_isSecondPressDownSameMovableTile=false;
				cancelSelect(go);
			}
			if(_goSelectedStickGrenade!=null){
				if(_option.GetOperationType()==WZLZGameOperationType.OneClick){
					if(_isPreStepStickGrenadeCanGo){
						_sceneController.Step(_goSelectedStickGrenade,go);
						_goSelectedStickGrenade=null;
					}else{
						_sceneController.ShowPathStopAnim(go.transform.position);
					}
				}else if(_option.GetOperationType()==WZLZGameOperationType.DoubleClick){
					if(_goDoubleClickFirstChoice==go){
						_goDoubleClickFirstChoice=null;
						_goSelectedEmpty=null;
						if(_isPreStepStickGrenadeCanGo){
							_sceneController.Step(_goSelectedStickGrenade,go);
							_goSelectedStickGrenade=null;
						}else{
							_sceneController.ShowPathStopAnim(go.transform.position);
						}
					}else{
						_goDoubleClickFirstChoice=go;
						_goSelectedEmpty=null;
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Same press and release split as the other tile kinds, applied to stick grenades.
	/// </summary>
	public void OnStickGrenadePress(GameObject go,bool flag){
		if(flag){
			_isStartDrag=false;
			if(isSelectSkill()){
				dragSkill();
			}else{
				pressDownStickGrenade(go);
			}
		}else{
			pressUpStickGrenade(go);
		}
	}

	/// <summary>
	/// Only the selected grenade can be dragged; a drag starting on any other grenade is ignored.
	/// </summary>
	public void OnStickGrenadeDrag(GameObject go,Vector2 delta){
		if(isSelectSkill()){
			dragSkill();
		}else if(_goSelectedStickGrenade!=go){
			return;
		}else{
			dragStickGrenade();
		}
	}

	/// <summary>
	/// Follows dragMovableTile, but any board tile other than the grenade's own is previewed,
	/// whether occupied or not.
	/// </summary>
	void dragStickGrenade(){
		if(_goSelectedStickGrenade==null){
			return;
		}
		Vector3 currentPos=UICamera.lastWorldPosition;
		Vector3 pressPos=_sceneController.GetLocalTouchPos(currentPos);
		_currentPressTileDragingPos=pressPos;
		TileBase currentDragTilePos=getTilePosByLocalPos(_currentPressTileDragingPos);
		SpriteMovableTile spriteStickGrenade=_goSelectedStickGrenade.GetComponent<SpriteMovableTile>();
		TileBase spriteTilePos=spriteStickGrenade.GetTile();
		_sceneController.ShowDragTile(_currentPressTileDragingPos,spriteTilePos);
		spriteStickGrenade.SetAlphaWhenDrag();
		_isStartDrag=true;
		if(currentDragTilePos==null){
			return;
		}
		if(spriteTilePos.IsCoordEqualTo(currentDragTilePos)){
			_isPreStepStickGrenadeCanGo=false;
			_lastDragTilePos=currentDragTilePos;
			_sceneController.ClearPreStepPath();
			_sceneController.HideDragAssistantAxis();
		}else{
			GameObject goBoardTile=_sceneController.GetBoardTileSpriteByTile(currentDragTilePos);
			if(goBoardTile==null){
				Debug.LogWarning("goBoardTile == null");
				_isPreStepMovaleTileCanGo=false;
				return;
			}
			_lastDragTilePos=currentDragTilePos;
			PreStepResult result=_sceneController.PreStep(_goSelectedStickGrenade,goBoardTile);
			if(result.lstPathSegment==null||result.lstPathSegment.Count==0){
				_isPreStepStickGrenadeCanGo=false;
				_sceneController.ShowDragAssistantAxis(goBoardTile.transform.localPosition,false);
			}else{
				_isPreStepStickGrenadeCanGo=true;
				_sceneController.ShowDragAssistantAxis(goBoardTile.transform.localPosition,true);
			}
		}
	}

	/// <summary>
	/// Pressing a grenade first drops any movable-tile selection, so only one piece kind is
	/// selected at a time. Pressing a different grenade while one is selected previews it as a
	/// target. The move area is shown around the pressed grenade.
	/// </summary>
	void pressDownStickGrenade(GameObject go){
		_sceneController.ShowEffectRing(go.transform.localPosition);
		if(_goSelectedMovableTile!=null){
			cancelSelect(_goSelectedMovableTile);
		}
		SpriteMovableTile spriteMovableTile=go.GetComponent<SpriteMovableTile>();
		if(_goSelectedStickGrenade==null){
			_goSelectedStickGrenade=go;
			_isSecondPressDownSameStickGrenade=false;
			spriteMovableTile.SetSelectedStat(false);
		}else if(_goSelectedStickGrenade==go){
			_isSecondPressDownSameStickGrenade=true;
		}else{
			PreStepResult result=_sceneController.PreStep(_goSelectedStickGrenade,go);
			if(result.lstPathSegment==null||result.lstPathSegment.Count==0){
				_isPreStepStickGrenadeCanGo=false;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
			}else{
				_isPreStepStickGrenadeCanGo=true;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,true);
			}
		}
		_isStartDrag=false;
		_sceneController.ActiveMoveArea(true,spriteMovableTile.GetTile());
	}

	void pressUpStickGrenade(GameObject go){
		_sceneController.HideDragAssistantAxis();
		if(_isStartDrag){
			_sceneController.HideDragTile();
			// True when the release happens over the selected grenade itself.
			bool isDragFromSelf=(go==_goSelectedStickGrenade);
			pressUpStickGrenadeAfterDrag(go,isDragFromSelf);
		}else{
			pressUpStickGrenadeWithNoDrag(go);
			return;
		}
	}

	/// <summary>
	/// When a tool is held and a drag tile exists, the release goes to the tool. Otherwise it
	/// commits, cancels or shows the stop animation as for movable tiles, and the drag and preview
	/// flags are reset on every non-tool path.
	/// </summary>
	void pressUpStickGrenadeAfterDrag(GameObject goStickGrenade,bool isDragFromSelf){
		if(_currentSelectedTool!=null){
			if(_lastDragTilePos!=null){
				GameObject targetTile=getCurrentDragTile();
				if(targetTile==null){
					CancelSelectTool(_currentSelectedTool);
				}else{
					_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
				}
				return;
			}
		}
		SpriteMovableTile spriteStickGrenade=goStickGrenade.GetComponent<SpriteMovableTile>();
		if(_isPreStepStickGrenadeCanGo){
			GameObject goTargetTile=_sceneController.GetBoardTileSpriteByTile(_lastDragTilePos);
			_sceneController.Step(goStickGrenade,goTargetTile);
			_goSelectedStickGrenade=null;
		}else if(spriteStickGrenade.GetTile().IsCoordEqualTo(_lastDragTilePos)){
			cancelSelect(goStickGrenade);
		}else{
			GameObject goTargetTile=_sceneController.GetBoardTileSpriteByTile(_lastDragTilePos);
			if(goTargetTile!=null){
				_sceneController.ShowPathStopAnim(goTargetTile.transform.position);
			}
			if(isDragFromSelf==true){
				cancelSelect(goStickGrenade);
			}
		}
		_goSelectedEmpty=null;
		_isPreStepStickGrenadeCanGo=false;
		_isSecondPressDownSameStickGrenade=false;
		_isStartDrag=false;
	}

	/// <summary>
	/// A release on another grenade commits or fails based on the preview; a release on the
	/// selected grenade after a second press deselects it.
	/// </summary>
	void pressUpStickGrenadeWithNoDrag(GameObject go){
		if(_goSelectedStickGrenade!=go){
			if(_isPreStepStickGrenadeCanGo){
				_sceneController.Step(_goSelectedStickGrenade,go);
				_goSelectedStickGrenade=null;
				_sceneController.HideDragAssistantAxis();
			}else{
				_sceneController.ShowPathStopAnim(go.transform.position);
				_sceneController.ActiveMoveArea(false,null);
				_sceneController.HideDragAssistantAxis();
			}
		}
		if(_isSecondPressDownSameStickGrenade==true){
			cancelSelect(_goSelectedStickGrenade);
			_isSecondPressDownSameStickGrenade=false;
		}
	}

	/// <summary>
	/// Same press and release split, applied to common tiles.
	/// </summary>
	public void OnCommonTilePress(GameObject go,bool flag){
		if(flag){
			_isStartDrag=false;
			if(isSelectSkill()){
				dragSkill();
			}else{
				pressDownCommonTile(go);
			}
		}else{
			pressUpCommonTile(go);
		}
	}

	/// <summary>
	/// Unlike the other drag handlers, both the movable-tile and the grenade drag may run here.
	/// </summary>
	public void OnCommonTileDrag(GameObject go,Vector2 delta){
		if(isSelectSkill()){
			dragSkill();
		}else{
			if(_goSelectedMovableTile!=null){
				dragMovableTile();
			}
			if(_goSelectedStickGrenade!=null){
				dragStickGrenade();
			}
		}
	}

	/// <summary>
	/// A selected movable tile gets a negative axis with no preview, while a selected grenade is
	/// previewed with PreStepStickGrenade.
	/// </summary>
	void pressDownCommonTile(GameObject go){
		_sceneController.ShowEffectRing(go.transform.localPosition);
		if(_goSelectedMovableTile!=null){
			_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
		}else if(_goSelectedStickGrenade!=null){
			PreStepResult result=_sceneController.PreStepStickGrenade(_goSelectedStickGrenade,go);
			if(isPreStepCanGo(result)){
				_isPreStepStickGrenadeCanGo=true;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,true);
			}else{
				_isPreStepStickGrenadeCanGo=false;
				_sceneController.ShowDragAssistantAxis(go.transform.localPosition,false);
			}
		}
	}

	/// <summary>
	/// Clears the empty-tile and double-click choices first, so switching to a common tile restarts
	/// any pending confirm.
	/// </summary>
	void pressUpCommonTile(GameObject go){
		_goSelectedEmpty=null;
		_goDoubleClickFirstChoice=null;
		_sceneController.HideDragAssistantAxis();
		_sceneController.HideDragTile();
		if(_isStartDrag&&_goSelectedMovableTile!=null){
			pressUpMovableTileAfterDrag(_goSelectedMovableTile,false);
		}else if(_isStartDrag&&_goSelectedStickGrenade!=null){
			pressUpStickGrenadeAfterDrag(_goSelectedStickGrenade,false);
		}else{
			if(_currentSelectedTool!=null){
				GameObject targetTile=getCurrentDragTile();
				if(targetTile==null){
					CancelSelectTool(_currentSelectedTool);
				}else{
					_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
				}
				return;
			}
			// OneClick: a movable tile gets the stop animation, a grenade commits or stops, and
			// with nothing selected the tile's status is shown.
			if(_option.GetOperationType()==WZLZGameOperationType.OneClick){
				if(_goSelectedMovableTile!=null){
					_sceneController.ShowPathStopAnim(go.transform.position);
				}else if(_goSelectedStickGrenade!=null){
					if(_isPreStepStickGrenadeCanGo){
						_sceneController.Step(_goSelectedStickGrenade,go);
						_goSelectedStickGrenade=null;
					}else{
						_sceneController.ShowPathStopAnim(go.transform.position);
					}
				}else{
					showTileStatus(go);
				}
			}else if(_option.GetOperationType()==WZLZGameOperationType.DoubleClick){
				// DoubleClick: a second release on the same tile with a grenade selected commits;
				// the first release only stores the tile.
				if(_goSelectedObject==go){
					if(_goSelectedStickGrenade!=null){
						if(_isPreStepStickGrenadeCanGo){
							_sceneController.Step(_goSelectedStickGrenade,go);
							_goSelectedStickGrenade=null;
							_goSelectedObject=null;
						}else{
							_sceneController.ShowPathStopAnim(go.transform.position);
						}
					}
				}else if(_goSelectedStickGrenade!=null){
					_goSelectedObject=go;
				}else if(_goSelectedMovableTile!=null){
					_goSelectedObject=null;
					_sceneController.ClearPreStepPath();
					_sceneController.ShowPathStopAnim(go.transform.position);
				}else{
					showTileStatus(go);
				}
			}
		}
	}

	/// <summary>
	/// GetType is compared exactly, so only SpriteLiving and SpriteInkBottle themselves show a
	/// blood bar, and their subclasses do not.
	/// </summary>
	void showTileStatus(GameObject go){
		SpriteTile spriteTile=go.GetComponent<SpriteTile>();
		if(spriteTile==null){
			return;
		}
		if(spriteTile.GetType()==typeof(SpriteLiving)){
			SpriteLiving living=go.GetComponent<SpriteLiving>();
			if(living!=null){
				living.ShowBloodBar();
			}
		}else if(spriteTile.GetType()==typeof(SpriteInkBottle)){
			SpriteInkBottle inkBottler=go.GetComponent<SpriteInkBottle>();
			if(inkBottler!=null){
				inkBottler.ShowBloodBar();
			}
		}
	}

	public GameObject getSelectedMovableTile(){
		return _goSelectedMovableTile;
	}

	/// <summary>
	/// A background click only cancels a held tool; piece selections stay.
	/// </summary>
	void onBGClick(GameObject go){
		if(_currentSelectedTool!=null){
			CancelSelectTool(_currentSelectedTool);
		}
	}

	/// <summary>
	/// Maps the last UI camera world position to a board tile sprite; returns null when the point
	/// is off the board or the tile has no sprite.
	/// </summary>
	GameObject getCurrentDragTile(){
		Vector3 currentPos=UICamera.lastWorldPosition;
		Vector3 pressPos=_sceneController.GetLocalTouchPos(currentPos);
		Vector3 localTouch=pressPos;
		TileBase currentDragTilePos=getTilePosByLocalPos(localTouch);
		if(currentDragTilePos==null){
			return null;
		}
		GameObject goBoardTile=_sceneController.GetBoardTileSpriteByTile(currentDragTilePos);
		if(goBoardTile==null){
			return null;
		}
		return goBoardTile;
	}

	#region[used by item click
	/// <summary>
	/// Drops one piece selection first, the movable tile if both are set. Clicking the held tool
	/// again deselects it, and clicking another tool swaps to it.
	/// </summary>
	public void OnToolClick(GameObject go){
		if(go==null){
			return;
		}
		if(_goSelectedMovableTile!=null){
			cancelSelect(_goSelectedMovableTile);
		}else if(_goSelectedStickGrenade!=null){
			cancelSelect(_goSelectedStickGrenade);
		}
		GameToolBase spriteTool=go.GetComponent<GameToolBase>();
		if(_currentSelectedTool==null){
			SelectTool(spriteTool);
		}else if(go==_currentSelectedTool.gameObject){
			CancelSelectTool(spriteTool);
		}else{
			CancelSelectTool(_currentSelectedTool);
			SelectTool(spriteTool);
		}
	}

	/// <summary>
	/// Resets visuals and preview for any movable sprite, then clears state by exact type: ball and
	/// bomb clear the movable-tile fields, stick grenade clears the grenade fields. Other types
	/// keep their fields and log a warning.
	/// </summary>
	void cancelSelect(GameObject go){
		SpriteMovableTile spriteMovableTile=go.GetComponent<SpriteMovableTile>();
		if(spriteMovableTile==null){
			return;
		}
		spriteMovableTile.SetUnselectedStat();
		_sceneController.HideDragAssistantAxis();
		_sceneController.ActiveMoveArea(false,null);
		_sceneController.ClearPreStepPath();
		if(spriteMovableTile.GetType()==typeof(SpriteBall)||spriteMovableTile.GetType()==typeof(SpriteBomb)){
			_goSelectedMovableTile=null;
			_isSecondPressDownSameMovableTile=false;
			_isPreStepMovaleTileCanGo=false;
		}else if(spriteMovableTile.GetType()==typeof(SpriteStickGrenade)){
			_goSelectedStickGrenade=null;
			_isSecondPressDownSameStickGrenade=false;
			_isPreStepStickGrenadeCanGo=false;
		}else{
			Debug.LogWarning("MC: should not be any more type"+spriteMovableTile.GetType().ToString());
		}
	}

	/// <summary>
	/// A route exists only when the result and its segment list are non-null and hold at least one
	/// segment.
	/// </summary>
	bool isPreStepCanGo(PreStepResult result){
		if(result!=null&&result.lstPathSegment!=null&&result.lstPathSegment.Count>0){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Handles a grenade held in the movable-tile slot. In DoubleClick mode a first click previews,
	/// a click on a different target previews again, and two clicks on the same target step;
	/// OneClick steps at once with no preview.
	/// </summary>
	void movableTileClickWhenGrenadeIsSelected(GameObject goSecondClickedMovableTile){
		if(_goSelectedMovableTile==null){
			Debug.LogWarning("Error Condition");
		}
		if(_option.GetOperationType()==WZLZGameOperationType.DoubleClick){
			if(_goStickGrenadeTarget==null){
				_goStickGrenadeTarget=goSecondClickedMovableTile;
				_sceneController.PreStepStickGrenade(_goSelectedMovableTile,goSecondClickedMovableTile);
			}else if(_goStickGrenadeTarget!=goSecondClickedMovableTile){
				_sceneController.ClearPreStepPath();
				_sceneController.PreStepStickGrenade(_goSelectedMovableTile,goSecondClickedMovableTile);
				_goStickGrenadeTarget=goSecondClickedMovableTile;
			}else{
				_sceneController.ClearPreStepPath();
				_goSelectedMovableTile.GetComponent<SpriteMovableTile>().SetUnselectedStat();
				_sceneController.ActiveMoveArea(false,null);
				_sceneController.Step(_goSelectedMovableTile,goSecondClickedMovableTile);
				_goSelectedMovableTile=null;
				_goStickGrenadeTarget=null;
			}
		}else if(_option.GetOperationType()==WZLZGameOperationType.OneClick){
			_sceneController.ActiveMoveArea(false,null);
			_sceneController.Step(_goSelectedMovableTile,goSecondClickedMovableTile);
			_goSelectedMovableTile=null;
			_goStickGrenadeTarget=null;
		}
	}

	/// <summary>
	/// When the stock of this tool type is below one, the add-tools flow opens instead of
	/// selecting; otherwise the tool becomes current and its explanation is shown.
	/// </summary>
	public void SelectTool(GameToolBase spriteTool){
		int toolNum=WZLZDataManager.Instance().GetToolNum(spriteTool.itemtype);
		if(toolNum<1){
			spriteTool.onAddToolsClick(null);
		}else{
			_currentSelectedTool=spriteTool;
			spriteTool.SetSelectedStat();
			_sceneController._gameTools.ShowExplain(spriteTool.itemtype);
		}
	}

	/// <summary>
	/// Selects the skill tool with no stock check, unlike SelectTool.
	/// </summary>
	public void SelectSkill(){
		GameToolBase spriteTool=_sceneController._gameSkill.skillTools;
		_currentSelectedTool=spriteTool;
		spriteTool.SetSelectedStat();
		_sceneController._gameTools.ShowExplain(spriteTool.itemtype);
	}

	/// <summary>
	/// With no argument this cancels the current tool, or does nothing when none is held. Passing
	/// any tool also clears _currentSelectedTool. The ChangePlace tool is cast and reset on cancel.
	/// </summary>
	public void CancelSelectTool(GameToolBase spriteTool=null){
		if(spriteTool==null){
			if(_currentSelectedTool==null){
				return;
			}
			spriteTool=_currentSelectedTool;
		}
		spriteTool.SetUnselectedStat();
		_currentSelectedTool=null;
		_sceneController._gameTools.PlayExplainHide();
		if(spriteTool.itemtype==GameToolBase.ToolType.ChangePlace){
			SpriteChangePlace changePlace=(SpriteChangePlace)spriteTool;
			changePlace.ClearAndReset();
		}
	}

	TileBase getTilePosByLocalPos(Vector3 pos){
		return WZLZGameSceneController.GetTilePosByLocalPos(pos);
	}
	#endregion

	/// <summary>
	/// A held tool is handled first. After that, the click counts only when the movable-tile slot
	/// holds a stick grenade: the first click previews a route to go, and a second click on the
	/// same object steps there.
	/// </summary>
	public void OnNormalSpriteClick(GameObject go){
		if(_currentSelectedTool!=null){
			GameObject targetTile=getCurrentDragTile();
			if(targetTile==null){
				CancelSelectTool(_currentSelectedTool);
			}else{
				_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
			}
			return;
		}
		if(_goSelectedMovableTile==null){
			return;
		}
		SpriteMovableTile mTile=_goSelectedMovableTile.GetComponent<SpriteMovableTile>();
		if(mTile.GetType()!=typeof(SpriteStickGrenade)){
			return;
		}
		if(_goSelectedObject!=go){
			_goSelectedObject=go;
			_sceneController.ClearPreStepPath();
			_sceneController.PreStep(_goSelectedMovableTile,_goSelectedObject);
			_goSelectedEmpty=go;
		}else{
			mTile.SetUnselectedStat();
			_sceneController.ActiveMoveArea(false,null);
			_sceneController.Step(_goSelectedMovableTile,_goSelectedObject);
			_goSelectedObject=null;
			_goSelectedMovableTile=null;
		}
	}

	/// <summary>
	/// A held tool is handled first. A grenade in the slot sends the click to target handling, a
	/// click on the selected tile deselects it, and otherwise the selection moves to go.
	/// </summary>
	public void OnMovableTileClick(GameObject go){
		if(_currentSelectedTool!=null){
			GameObject targetTile=getCurrentDragTile();
			if(targetTile==null){
				CancelSelectTool(_currentSelectedTool);
			}else{
				_sceneController._gameTools.UseItem(_currentSelectedTool,targetTile);
			}
			return;
		}
		if(_goSelectedMovableTile!=null){
			SpriteMovableTile spriteTile=_goSelectedMovableTile.GetComponent<SpriteMovableTile>();
			if(spriteTile.GetType()==typeof(SpriteStickGrenade)){
				movableTileClickWhenGrenadeIsSelected(go);
				return;
			}else if(_goSelectedMovableTile==go){
				cancelSelect(go);
				return;
			}
			cancelSelect(_goSelectedMovableTile);
		}
		_goSelectedMovableTile=go;
		SpriteMovableTile spriteMovableTile=go.GetComponent<SpriteMovableTile>();
		spriteMovableTile.SetSelectedStat(false);
		_sceneController.ActiveMoveArea(true,spriteMovableTile.GetTile());
	}

	/// <summary>
	/// Like OnToolClick, but the selection made is always the scene's skill tool.
	/// </summary>
	public void OnSkillClick(GameObject go){
		if(go==null){
			return;
		}
		if(_goSelectedMovableTile!=null){
			cancelSelect(_goSelectedMovableTile);
		}else if(_goSelectedStickGrenade!=null){
			cancelSelect(_goSelectedStickGrenade);
		}
		GameToolBase spriteTool=go.GetComponent<GameToolBase>();
		if(_currentSelectedTool==null){
			SelectSkill();
		}else if(go==_currentSelectedTool.gameObject){
			CancelSelectTool(spriteTool);
		}else{
			CancelSelectTool(_currentSelectedTool);
			SelectSkill();
		}
	}

	/// <summary>
	/// Off the board the highlight gets Vector3.one with flag true; over a tile it gets that tile's
	/// world position with flag false.
	/// </summary>
	void dragSkill(){
		if(!isSelectSkill()){
			return;
		}
		GameObject goTargetTile=getCurrentDragTile();
		if(goTargetTile==null){
			_sceneController._gameSkill.DragHightLight(Vector3.one,true);
		}else{
			_sceneController._gameSkill.DragHightLight(goTargetTile.transform.position,false);
		}
	}

	/// <summary>
	/// True while the current selection is the scene's skill tool object.
	/// </summary>
	bool isSelectSkill(){
		return _currentSelectedTool==_sceneController._gameSkill.skillTools;
	}
}
