/*
 * Plays the visual for a bomb at board cell (x, y): the constructor picks a pattern by BombType
 * and spawns timed boom effects on the cells it covers. Line patterns walk outward from the bomb
 * in two passes, each starting at zero delay and adding 0.1 s per cell, so the blast spreads both
 * ways at once. The 3x3 pattern shuffles its cells and staggers them by 0.03 s. Each effect is
 * placed at the position the scene controller gives for its cell.
 */
using UnityEngine;
using System.Collections.Generic;
using WuZiLianZhu;

public class ExplodeAnim
{
	private int _x;
	private int _y;
	private BombType _type;
	private GameObject _parent;
	private Vector3 _pos;
	
	public ExplodeAnim(BombType type,GameObject parent,Vector3 pos,int x,int y)
	{
		_x = x;
		_y = y;
		_type = type;
		_parent = parent;
		_pos = pos;
		
		// Types without a case spawn nothing.
		switch (_type) 
		{
		case BombType.RowEliminate:
		{
			playRowExplodeAnim();
			break;
		}
		case BombType.ColEliminate:
		{
			playColExplodeAnim();
			break;
		}
		case BombType.SlashEliminate:
		{
			playSlashExplodeAnim();
			break;
		}
		case BombType.BackSlashEliminate:
		{
			playBackSlashExplodeAnim();
			break;
		}
		case BombType.Area9Eliminate:
		{
			playArea9ExplodeAnim();
			break;
		}
			
		}
		
	}
	
	private void playRowExplodeAnim()
	{
		int x = _x;
		int y = _y;
		
		float boomDelay = 0f;
		float boomTimeInterval = 0.1f;
		
		// With x=3, the first pass fires cells 3, 2, 1, 0 at 0, 0.1, 0.2 and 0.3 s. The second
		// pass fires 4, 5, ... at 0, 0.1, ..., so cells 3 and 4 start together.
		for(int i = x;i >= 0; i--)
		{
			Vector3 pos = getEffectPosInBoard(i,y);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
		
		boomDelay = 0f;
		
		for(int i = x + 1;i < Board.Size; i++)
		{
			Vector3 pos = getEffectPosInBoard(i,y);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
	}
	
	private void playColExplodeAnim()
	{
		int x = _x;
		int y = _y;
		
		float boomDelay = 0f;
		float boomTimeInterval = 0.1f;
		
		for(int i = y;i >= 0; i--)
		{
			Vector3 pos = getEffectPosInBoard(x,i);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
		
		boomDelay = 0f;
		
		for(int i = y + 1;i < Board.Size; i++)
		{
			Vector3 pos = getEffectPosInBoard(x,i);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
	}
	
	private void playSlashExplodeAnim()
	{
		int x = _x;
		int y = _y;
		
		float boomDelay = 0f;
		float boomTimeInterval = 0.1f;
		
		// Both coordinates move together, so each pass stops when either one reaches an edge.
		for(int i = x,j = y;i >= 0 && j >= 0; i--,j--)
		{
			Vector3 pos = getEffectPosInBoard(i,j);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
		
		boomDelay = 0f;
		
		for(int i = x + 1,j = y + 1;i < Board.Size && j < Board.Size; i++,j++)
		{
			Vector3 pos = getEffectPosInBoard(i,j);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
	}
	
	private void playBackSlashExplodeAnim()
	{
		int x = _x;
		int y = _y;
		
		float boomDelay = 0f;
		float boomTimeInterval = 0.1f;
		
		// Here x falls while y rises, then the reverse, giving the other diagonal.
		for(int i = x,j = y;i >= 0 && j < Board.Size; i--,j++)
		{
			Vector3 pos = getEffectPosInBoard(i,j);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
		
		boomDelay = 0f;
		
		for(int i = x + 1,j = y - 1;i < Board.Size && j >= 0; i++,j--)
		{
			Vector3 pos = getEffectPosInBoard(i,j);
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
	}
	
	private void playArea9ExplodeAnim()
	{
		int x = _x;
		int y = _y;
		
		List<Vector3> lstPos = new List<Vector3>();
		
		// Bounds are clamped to the board, so an edge cell covers 6 cells and a corner covers 4.
		for(int i = Mathf.Max(x - 1, 0);i <= x  + 1 && i < Board.Size; i++)
		{
			for(int j = Mathf.Max(y - 1, 0);j <= y  + 1 && j < Board.Size; j++)
			{
				Vector3 pos = getEffectPosInBoard(i,j);
				lstPos.Add(pos);
			}
		}
		System.Random rng = new System.Random();
		
		// Fisher-Yates shuffle: each step swaps position n with a random position from 0 to n,
		// giving a random firing order.
		int n = lstPos.Count;
		while (n > 1) 
		{
			n--;
			int k;
			k = rng.Next(n + 1);
			Vector3 value;
			value = lstPos[k];
			lstPos[k] = lstPos[n];
			lstPos[n] = value;
		}
		
		float boomDelay = 0f;
		float boomTimeInterval = 0.03f;
		
		foreach(Vector3 pos in lstPos)
		{
			createBoomEffect(pos,boomDelay);
			boomDelay += boomTimeInterval;
		}
	}
	
	private Vector3 getEffectPosInBoard(int x,int y)
	{
		TileBase tile = new TileBase(x,y);
		Vector3 posInsBoard = _pos;

		Vector3 pos = WZLZGameSceneController.GetPosByTile(tile);
		Vector3 posOffset = pos - posInsBoard;
		
		
		return pos;
	}
	
	private void createBoomEffect(Vector3 pos,float delay)
	{
		GameObject goBoom = WZLZSpriteFactory.sharedPrefabManager().prefabBoomEffect;
		GameObject goBoomIns = WZLZGameEffectMgr.SharedGameEffectMgr().AddEffect(goBoom,pos,true,true);
		WZLZBoomEffect eff = goBoomIns.GetComponent<WZLZBoomEffect>();
		
		// The delay is passed to WZLZBoomEffect.Show rather than waited out here, so all effects
		// are created at once.
		eff.Show(delay);
	}
}
