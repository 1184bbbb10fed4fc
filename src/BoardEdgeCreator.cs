/*
 * Draws outline sprites around a tile region by visiting every grid corner from (0,0) to
 * (Board.Size, Board.Size), checking the four tiles that meet at that corner, and picking a corner
 * piece from which of them are present. Init outlines the board's visible tiles under one parent,
 * while CreateActiveMoveAreaEdge outlines a supplied tile list under a second parent. Init must
 * run first, because it stores the board and both parents that the other methods read. Each
 * rebuild returns the previous sprites to the object pool before creating new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;

public class BoardEdgeCreator
{
	Board _board;
	GameObject _nodeParent;
	GameObject _nodeActiveAreaParent;
	public BoardEdgeCreator()
	{
	}

	public void Init(Board board, GameObject nodeBoardParent, GameObject nodeActiveAreaParent)
	{
		_board = board;
		_nodeParent = nodeBoardParent;
		_nodeActiveAreaParent = nodeActiveAreaParent;
		ClearNode();		
		// The inclusive bound lets corners at index Board.Size inspect tiles at index Board.Size-1
		// on their lower or left side, so the far edges also get pieces.
		for (int i = 0; i <= Board.Size; i++)
		{
			for (int j = 0; j <= Board.Size; j++)
			{
				createEdge(i, j);
			}
		}
	}

	/// <summary>
	/// Corner (x,y) is the lower-left corner of tile (x,y); lt is tile (x-1,y), lb is (x-1,y-1), rt
	/// is (x,y) and rb is (x,y-1). A tile counts only if it is non-null and not Invisible.
	/// </summary>
	void createEdge(int x,int y)
	{ 
		if(_board == null) { return; }
		bool lt = true;
		bool lb = true;
		bool rt = true;
		bool rb = true;
		BoardTile tile_lt = _board.GetBoardTile(x-1,y);
		if(tile_lt == null || tile_lt.GetType() == BoardTileType.Invisible)
		{
			lt = false;
		}
		BoardTile tile_lb = _board.GetBoardTile(x-1,y-1);
		if(tile_lb == null || tile_lb.GetType() == BoardTileType.Invisible)
		{
			lb = false;
		}
		BoardTile tile_rt = _board.GetBoardTile(x,y);
		if(tile_rt == null || tile_rt.GetType() == BoardTileType.Invisible)
		{
			rt = false;			
		}
		BoardTile tile_rb = _board.GetBoardTile(x,y-1);
		if(tile_rb == null || tile_rb.GetType() == BoardTileType.Invisible)
		{
			rb = false;	
		}
		doCreateBoardEdgeSprite(lt,lb,rt,rb,x,y);
	}

	/// <summary>
	/// Corners fully inside or fully outside the region get no sprite. Each of the other 14
	/// combinations maps to one name: the digit is the number of present tiles, "1_" names the
	/// single present tile, "3_" names the single missing one, and diagonal pairs use "2_LT_RB" or
	/// "2_LB_RT". For example, only rt present gives "1_RT".
	/// </summary>
	void doCreateBoardEdgeSprite(bool lt,bool lb,bool rt,bool rb,int x,int y)
	{
		// create sprite by the four situations
		if(lt && lb && rt && rb)
		{
			return;
		}
		else if(!lt && !lb && !rt && !rb)
		{
			return;
		}

		UISprite sprite = createBoardEdgeSprite();
		// Naming by corner coordinates makes each pooled piece identifiable in the hierarchy.
		sprite.name = x+"_"+y;
		if(lt && !lb && !rt && !rb) 
		{ 
			sprite.spriteName = "1_LT"; 
		}
		else if( !lt && lb && !rt && !rb) 
		{ 
			sprite.spriteName = "1_LB"; 
		}
		else if( !lt && !lb && rt && !rb) 
		{ 
			sprite.spriteName = "1_RT";
		}
		else if(  !lt && !lb && !rt && rb) 
		{ 
			sprite.spriteName = "1_RB"; 
		}
		else if( lt && rt && !lb && !rb) 
		{ 
			sprite.spriteName = "2_T"; 
		}
		else if( !lt && !rt && lb && rb) 
		{ 
			sprite.spriteName = "2_B"; 
		}
		else if( !lt && rt && !lb && rb) 
		{
			sprite.spriteName = "2_R"; 
		}
		else if(  lt && !rt && lb && !rb) 
		{ 
			sprite.spriteName = "2_L";
		}
		else if(  lt && !rt && !lb && rb) 
		{ 
			sprite.spriteName = "2_LT_RB";
		}
		else if(  !lt && rt && lb && !rb) 
		{ 
			sprite.spriteName = "2_LB_RT"; 
		}
		else if(  !lt && rt && lb && rb) 
		{ 
			sprite.spriteName = "3_LT";
		}
		else if(  lt && !rt && lb && rb) 
		{ 
			sprite.spriteName = "3_RT"; 
		}
		else if(  lt && rt && !lb && rb) 
		{ 
			sprite.spriteName = "3_LB"; 
		}
		else if(  lt && rt && lb && !rb) 
		{ 
			sprite.spriteName = "3_RB"; 
		}
		setEdgePos(sprite,x,y);
	}

	UISprite createBoardEdgeSprite()
	{
		GameObject prefab_boardEdge = WZLZSpriteFactory.sharedPrefabManager().prefabBoardEdge;
        GameObject obj = ObjectPoolManager.CreatePooled(_nodeParent, prefab_boardEdge, true);
        UISprite mSprite = obj.GetComponent<UISprite>();
		// Board edges take the atlas of the current board skin; the active-area sprites below keep
		// the prefab's own atlas.
		mSprite.atlas = BoardSkinManager.Instance().GetBoardAtals();

        return mSprite;
	}

	void setEdgePos(UISprite sprite,int x,int y)
	{
		if(sprite == null) { return; }
		Vector2 startPos = WZLZDefine.StartPos;
		float defTilegap = WZLZDefine.TileGap;
		// Subtracting half a gap moves the sprite from the tile centre to the corner. With
		// StartPos.x 0 and TileGap 40, corner x=0 lands at -20 and x=1 at 20.
		float posx = startPos.x + defTilegap * x - defTilegap / 2;
		float posy = startPos.y + defTilegap * y - defTilegap / 2;
		Vector3 destPos = new Vector3(posx,posy,-10);
		sprite.gameObject.transform.localPosition = destPos;
	}

	public void ClearNode()
	{
		int count = _nodeParent.transform.childCount;
        // Walking backwards keeps the remaining child indices valid while each child is detached
        // before being returned to the pool.
        for (int i = count - 1; i >= 0; i--)
        {
            GameObject obj = _nodeParent.transform.GetChild(i).gameObject;
            obj.transform.parent = null;
            ObjectPoolManager.DestroyPooled(obj);
        }
	}

	public void CreateActiveMoveAreaEdge(List<TileBase> lstTiles)
	{
		// Old pieces are cleared even when the new list is null, which leaves the area without an
		// outline.
		ClearActiveMoveAreaEdge();
		// create border
		for (int i = 0; i <= Board.Size; i++)
		{
			for (int j = 0; j <= Board.Size; j++)
			{
				createActiveAreaEdge(i, j,lstTiles);
			}
		}
	}

	void createActiveAreaEdge(int x,int y,List<TileBase> lstTiles)
	{ 
		if(lstTiles == null) { return; }
		bool lt = true;
		bool lb = true;
		bool rt = true;
		bool rb = true;
		TileBase tile_lt = getActiveAreaTile(x-1,y,lstTiles);
		// Here a tile counts as present only if it is in the list, whatever its board visibility.
		if(tile_lt == null)
		{
			lt = false;
		}
		TileBase tile_lb = getActiveAreaTile(x-1,y-1,lstTiles);
		if(tile_lb == null)
		{
			lb = false;
		}
		TileBase tile_rt = getActiveAreaTile(x,y,lstTiles);
		if(tile_rt == null)
		{
			rt = false;			
		}
		TileBase tile_rb = getActiveAreaTile(x,y-1,lstTiles);
		if(tile_rb == null)
		{
			rb = false;	
		}
		doCreateActiveAreaEdgeSprite(lt,lb,rt,rb,x,y);
	}

	/// <summary>
	/// Same mapping as the board edge, with an "AAE_" prefix on every name.
	/// </summary>
	void doCreateActiveAreaEdgeSprite(bool lt,bool lb,bool rt,bool rb,int x,int y)
	{
		// create sprite by the four situations
		if(lt && lb && rt && rb)
		{
			return;
		}
		else if(!lt && !lb && !rt && !rb)
		{
			return;
		}
		UISprite sprite = createActiveAreaEdgeSprite();
		sprite.name = x+"_"+y;
		if(lt && !lb && !rt && !rb) 
		{ 
			sprite.spriteName = "AAE_1_LT"; 
		}
		else if( !lt && lb && !rt && !rb) 
		{ 
			sprite.spriteName = "AAE_1_LB"; 
		}
		else if( !lt && !lb && rt && !rb) 
		{ 
			sprite.spriteName = "AAE_1_RT";
		}
		else if(  !lt && !lb && !rt && rb) 
		{ 
			sprite.spriteName = "AAE_1_RB"; 
		}
		else if( lt && rt && !lb && !rb) 
		{ 
			sprite.spriteName = "AAE_2_T"; 
		}
		else if( !lt && !rt && lb && rb) 
		{ 
			sprite.spriteName = "AAE_2_B"; 
		}
		else if( !lt && rt && !lb && rb) 
		{
			sprite.spriteName = "AAE_2_R"; 
		}
		else if(  lt && !rt && lb && !rb) 
		{ 
			sprite.spriteName = "AAE_2_L";
		}
		else if(  lt && !rt && !lb && rb) 
		{ 
			sprite.spriteName = "AAE_2_LT_RB";
		}
		else if(  !lt && rt && lb && !rb) 
		{ 
			sprite.spriteName = "AAE_2_LB_RT"; 
		}
		else if(  !lt && rt && lb && rb) 
		{ 
			sprite.spriteName = "AAE_3_LT";
		}
		else if(  lt && !rt && lb && rb) 
		{ 
			sprite.spriteName = "AAE_3_RT"; 
		}
		else if(  lt && rt && !lb && rb) 
		{ 
			sprite.spriteName = "AAE_3_LB"; 
		}
		else if(  lt && rt && lb && !rb) 
		{ 
			sprite.spriteName = "AAE_3_RB"; 
		}
		
		setEdgePos(sprite,x,y);		
	}

	UISprite createActiveAreaEdgeSprite()
	{
		GameObject prefab_boardEdge = WZLZSpriteFactory.sharedPrefabManager().prefabBoardEdge;
        GameObject obj = ObjectPoolManager.CreatePooled(_nodeActiveAreaParent, prefab_boardEdge, true);
        UISprite mSprite = obj.GetComponent<UISprite>();
        return mSprite;
	}

	/// <summary>
	/// Linear search returning the first match, so a full rebuild does four scans of the list per
	/// corner.
	/// </summary>
	TileBase getActiveAreaTile(int x,int y,List<TileBase> lstTiles)
	{
		foreach(TileBase tile in lstTiles)
		{
			if(tile.GetX() == x && tile.GetY() == y)
			{
				return tile;
			}
		}		
		return null;
	}

	public void ClearActiveMoveAreaEdge()
	{
		int count = _nodeActiveAreaParent.transform.childCount;
        // Same backward detach-then-pool loop as ClearNode, for the active-area parent.
        for (int i = count - 1; i >= 0; i--)
        {
            Transform trans = _nodeActiveAreaParent.transform.GetChild(i);
            GameObject obj = trans.gameObject;
            obj.transform.parent = null;
            ObjectPoolManager.DestroyPooled(obj);
        }
	}

	
}
