/*
 * Spawns an empty GameObject under parent at world position pos with unit scale, then calls Play
 * with the bomb type on a SpaceBombExplodeAnimMono added to it.
 */
using UnityEngine;
using WuZiLianZhu;

public class SpaceBombExplodeAnim
{
	public static void CreateEffect(BombType type,GameObject parent ,Vector3 pos)
	{
		GameObject go = new GameObject();
		go.transform.parent = parent.transform;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.position = pos;
		SpaceBombExplodeAnimMono mono = go.AddComponent<SpaceBombExplodeAnimMono>();
		mono.Play(type);
	}
}
