/*
 * Draws and clears the on-board preview of a ball's move. DrawPreStepPath walks each PathSegment
 * tile by tile and works out the two sides each tile joins, from its neighbours or a gateway's
 * direction. It then spawns a pooled path sprite for that tile under goEffectPathNode, and also
 * asks the scene controller to mark the destination and shake the balls that will be destroyed
 * ahead. ClearPreStepPath removes the sprites either at once or one by one on timers, then hides
 * the destination marker. Awake must run before either method, since both use the controller found
 * on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;

public class MovePathManager : MonoBehaviour
{
	private WZLZGameSceneController _controller;
	public GameObject goEffectPathNode;	//绘制路径容器， 会自动销毁

	void Awake()
	{
		_controller = gameObject.GetComponent<WZLZGameSceneController>();
	}


	/// <summary>
	/// The two directions are taken from the current tile toward each neighbour. DrawPreStepPath
	/// passes null for the missing neighbour at the pick and destination tiles.
	/// </summary>
	public void createPathSprite(TileBase previousTile,TileBase crtTile,TileBase nextTile, TileBase pickTile)
	{
		Direction dirFrom = getDirectionBetweenTwoTile(crtTile, previousTile);
		Direction dirTo = getDirectionBetweenTwoTile(crtTile, nextTile);
		createPathSprite (crtTile, dirFrom, dirTo, pickTile);
		
	}
	
	/// <summary>
	/// Takes a sprite from the pool under goEffectPathNode, moves it onto the tile and tells its
	/// TilePathPoint which two sides the path joins. Callers pass Direction.None for the side that
	/// has no neighbour.
	/// </summary>
	public void createPathSprite(TileBase tile,Direction dirFrom, Direction dirTo, TileBase pickTile)
	{
		GameObject effectPathPrefab = WZLZSpriteFactory.sharedPrefabManager().prefabPathEffect;
		
		GameObject go = ObjectPoolManager.CreatePooled(goEffectPathNode, effectPathPrefab,true);
		
		go.transform.localPosition = WZLZGameSceneController.GetPosByTile(tile);
		
		TilePathPoint tileSprite = go.GetComponent<TilePathPoint>();
		tileSprite.SetPath(dirFrom, dirTo, pickTile);
	}

	
	//绘制移动路径和预消除影响 
	public void DrawPreStepPath(PreStepResult preResult)
	{
		//先清除
		this.ClearPreStepPath();

		//没有路径则返回
		if(preResult == null || preResult.lstPathSegment == null || preResult.lstPathSegment.Count == 0)
			return;

		// The destination tile must have a board sprite, because that sprite's local position
		// places the destination marker.
		TileBase pickTile = preResult.pickedTile;
		TileBase desTile = preResult.desTile;
		
		GameObject pickObj = _controller.GetBoardTileSpriteByTile(pickTile);
		GameObject desObj = _controller.GetBoardTileSpriteByTile(desTile);
		
		_controller.ShowBallDestinationAt(desObj.transform.localPosition, pickTile);
		_controller.RestoreAllBallAnim();
		_controller._boardAnimMgr.ShakeAheadDesBall(preResult.lstAheadDestoryBall);
		
		List<PathSegment> lstPath = preResult.lstPathSegment;
		foreach (PathSegment pathSegment in lstPath)
		{
			for (int i = 0; i < pathSegment.lstPath.Count; i++)
			{
				TileBase crtTile = pathSegment.lstPath[i];
				
				// The pick tile is where the path starts. With a start gateway on it, the sprite
				// joins only the gateway side. Otherwise it joins only the next tile, so the pick
				// tile must not be the last tile in its segment.
				if (crtTile.IsCoordEqualTo(pickTile))
				{
					if (pathSegment.GateWayStart!=null && crtTile.IsCoordEqualTo(pathSegment.GateWayStart))
					{
						//都要留出口
						createPathSprite(crtTile,Direction.None,pathSegment.GateWayStart.GetDirection(),pickTile);
						
					}
					else
					{
						TileBase nextTile = pathSegment.lstPath[i+1];
						createPathSprite(null, crtTile, nextTile, pickTile);
					}
				}
				else if(crtTile.IsCoordEqualTo(desTile))
				{
					// This mirrors the start case. The destination joins the end gateway's side or
					// only the previous tile, so it must not be the first tile in its segment.
					if (pathSegment.GateWayEnd!=null && crtTile.IsCoordEqualTo(pathSegment.GateWayEnd))
					{
						createPathSprite(crtTile,pathSegment.GateWayEnd.GetDirection(),Direction.None,pickTile);

													
					}else
					{
						TileBase prevTile = pathSegment.lstPath[i-1];
						createPathSprite(prevTile, crtTile, null, pickTile);
					}
					
				}
				else
				{
					TileBase prevTile = null;
					TileBase nextTile = null;
					if (i - 1 > 0)
					{
						prevTile = pathSegment.lstPath[i - 1];
					}
					if (i + 1 < pathSegment.lstPath.Count)
					{
						nextTile = pathSegment.lstPath[i + 1];
					}

					
					// Across these branches GateWayEnd's direction is the side the path comes in
					// from and GateWayStart's is the side it goes out on. A tile holding both
					// joins the two gateway sides and no neighbour.
					if (pathSegment.GateWayEnd != null && crtTile.IsCoordEqualTo(pathSegment.GateWayEnd) 
					    && pathSegment.GateWayStart != null && crtTile.IsCoordEqualTo(pathSegment.GateWayStart))
					{
						createPathSprite(crtTile, pathSegment.GateWayEnd.GetDirection(), pathSegment.GateWayStart.GetDirection(), pickTile);
					}
					else if (pathSegment.GateWayEnd != null && crtTile.IsCoordEqualTo(pathSegment.GateWayEnd))
					{
						// The path arrives through GateWayEnd here, so this tile needs a following
						// tile in the segment.
						TileBase nextOneTile = pathSegment.lstPath[i+1];
						Direction nextDir = getDirectionBetweenTwoTile(crtTile,nextOneTile);
						createPathSprite(crtTile, pathSegment.GateWayEnd.GetDirection(), nextDir, pickTile);
						
					}else if (pathSegment.GateWayStart != null && crtTile.IsCoordEqualTo(pathSegment.GateWayStart))
					{
						// The path leaves through GateWayStart here, so this tile needs a
						// preceding tile in the segment.
						TileBase prevOneTile = pathSegment.lstPath[i - 1];
						Direction prevDir = getDirectionBetweenTwoTile(crtTile, prevOneTile);
						createPathSprite(crtTile, prevDir, pathSegment.GateWayStart.GetDirection(), pickTile);
					}
					else
					{
						// A plain tile joins its previous and next neighbours, so both must exist
						// in the segment.
						TileBase prevOneTile = pathSegment.lstPath[i - 1];
						TileBase nextOneTile = pathSegment.lstPath[i + 1];
						Direction prevDir = getDirectionBetweenTwoTile(crtTile, prevOneTile);
						Direction nextDir = getDirectionBetweenTwoTile(crtTile,nextOneTile);
						createPathSprite(crtTile, prevDir, nextDir, pickTile);
					}
					
				}
				

				
			}
		}



	}
	
	//清除绘制的路径
	public void ClearPreStepPath(bool costTime = false)
	{
		
		// With costTime the path fades from its start. The first sprite goes at once. Then one
		// ClearFirstPath call is queued per child enumerated, each removing whatever is the first
		// child at that moment. With a per-tile duration d the calls land at 1.5d, 2.5d, 3.5d and
		// so on.
		if (costTime)
		{
			float delayTime = WZLZDefine.DURATION_MOVE_ONE_TILE ;
			float destroyTime = delayTime + delayTime/2;
			
			// GetChild(0) throws when the node is empty, so the count is checked first.
			Transform firstChild = _controller.goEffectPathNode.transform.childCount > 0 ? _controller.goEffectPathNode.transform.GetChild(0) : null;
			if(firstChild != null)
			{
				ObjectPoolManager.DestroyPooled(firstChild.gameObject);
			}
			
			foreach (Transform obj in _controller.goEffectPathNode.transform) 
			{
				Invoke("ClearFirstPath",destroyTime);
				destroyTime += delayTime;
			}
			// The destination marker hides 0.12 s per remaining sprite beyond the first. For
			// example, 6 children give 5 × 0.12 = 0.6 s, and an empty node gives 0 s.
			int tempIndex = Mathf.Clamp(_controller.goEffectPathNode.transform.childCount-1,0,99);
			float hideTime = tempIndex * 0.12f;
			Invoke("hideBallDestination",hideTime);
		}
		else
		{
			ObjectPoolManager.DestroyChildPooled(_controller.goEffectPathNode);
			_controller.HideBallDestination();

		}
		
		// This runs in both modes: every jelly tile sprite under goNodeJellyTile has its path flag
		// turned off, so each child there must carry a SpriteJellyTile.
		foreach (Transform obj in _controller.goNodeJellyTile.transform) 
		{
			SpriteJellyTile jelly = obj.gameObject.GetComponent<SpriteJellyTile>();
			jelly.setPath(false);
		}
		
		_controller.RestoreAllBallAnim();
		
	}
	
	/// <summary>
	/// Invoke finds this method by its string name, so renaming it silently stops the delayed
	/// clears. Each call removes one sprite and does nothing once the node is empty.
	/// </summary>
	public void ClearFirstPath()
	{
		if (goEffectPathNode.transform.childCount > 0)
		{
			Transform firstChild = goEffectPathNode.transform.GetChild(0);
			if(firstChild != null)
			{
				ObjectPoolManager.DestroyPooled(firstChild.gameObject);
			}
			
		}
		
	}
	
	/// <summary>
	/// This method is also reached only through Invoke by name from ClearPreStepPath.
	/// </summary>
	private void hideBallDestination()
	{
		_controller.HideBallDestination();
	}

	
	/// <summary>
	/// Passes its arguments through unchanged; callers give the current tile first and the
	/// neighbour second.
	/// </summary>
	Direction getDirectionBetweenTwoTile(TileBase tileA, TileBase tileB)
	{
		return WuZiLianZhu.Board.GetDirection(tileA, tileB);
	}		
}
