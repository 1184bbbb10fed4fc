/*
 * A lazily created singleton, not a MonoBehaviour, that finds the effect and board nodes by scene
 * path on first access. It then parents each new effect instance under the effect node.
 */
using UnityEngine;

using NorvaLin;
using WuZiLianZhu;

public class WZLZGameEffectMgr
{
    public static WZLZGameEffectMgr mInst = null;
    
    public GameObject goNodeEffect;
	public GameObject goNodeboard;

    public static WZLZGameEffectMgr SharedGameEffectMgr()
	{
		if (mInst == null)
		{			
			mInst = new WZLZGameEffectMgr();
			mInst.Init();
		}
		return mInst;
	}
	
	public void Init()
    {
        goNodeEffect = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/GameScene/NodeEffect");
		goNodeboard = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/GameScene/NodeBoard");
    }

	public GameObject AddEffect(GameObject prefabEffect, Vector3 pos, bool isLocalPos = true, bool isInBoard = false)
	{
		GameObject go = NGUITools.AddChild(goNodeEffect, prefabEffect);
		if(isLocalPos)
		{
			if(isInBoard) {
				// Both nodes share the GameScene parent, so adding the board's offset turns a
				// board-local position into the same spot under the effect node.
				pos += goNodeboard.transform.localPosition;
			}
			go.transform.localPosition = pos;
		}
		else
		{
			go.transform.position = pos;
		}
		return go;
	}
}
