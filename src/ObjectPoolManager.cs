using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools instances per prefab. DestroyPooled deactivates an instance and keeps it under the pool's
/// own object; CreatePooled hands a kept instance out again before it instantiates a new one.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	static ObjectPoolManager _instance;

	// Inactive instances waiting for reuse, per prefab.
	Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();
	// The prefab each pooled instance was made from.
	Dictionary<GameObject, GameObject> _prefabOfInstance = new Dictionary<GameObject, GameObject>();

	static ObjectPoolManager instance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("ObjectPoolManager");
			_instance = go.AddComponent<ObjectPoolManager>();
		}
		return _instance;
	}

	/// <summary>
	/// An instance of prefab under parent. With resetTransform a reused instance is placed as a
	/// new one would be (origin, no rotation, scale one); otherwise it keeps its last transform.
	/// </summary>
	public static GameObject CreatePooled(GameObject parent, GameObject prefab, bool resetTransform = false)
	{
		ObjectPoolManager mgr = instance();
		List<GameObject> pool;
		if (mgr._pools.TryGetValue(prefab, out pool))
		{
			while (pool.Count > 0)
			{
				GameObject go = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				// Skips instances destroyed while they waited.
				if (go == null)
				{
					continue;
				}
				go.transform.parent = parent.transform;
				if (resetTransform)
				{
					go.transform.localPosition = Vector3.zero;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localScale = Vector3.one;
				}
				go.SetActive(true);
				return go;
			}
		}

		GameObject newGo = NGUITools.AddChild(parent, prefab);
		mgr._prefabOfInstance[newGo] = prefab;
		return newGo;
	}

	/// <summary>
	/// Puts a pooled instance back for reuse; an object that did not come from the pool is
	/// destroyed.
	/// </summary>
	public static void DestroyPooled(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		ObjectPoolManager mgr = instance();
		GameObject prefab;
		if (!mgr._prefabOfInstance.TryGetValue(go, out prefab))
		{
			Destroy(go);
			return;
		}

		List<GameObject> pool;
		if (!mgr._pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			mgr._pools[prefab] = pool;
		}
		// An instance already back in the pool is not added twice.
		if (pool.Contains(go))
		{
			return;
		}
		go.SetActive(false);
		go.transform.parent = mgr.transform;
		pool.Add(go);
	}

	/// <summary>
	/// DestroyPooled after delay seconds.
	/// </summary>
	public static void DestroyPooled(GameObject go, float delay)
	{
		ObjectPoolManager mgr = instance();
		mgr.StartCoroutine(mgr.delayDestroyPooled(go, delay));
	}

	/// <summary>
	/// Puts every child of parent back (or destroys it when it is not pooled).
	/// </summary>
	public static void DestroyChildPooled(GameObject parent)
	{
		Transform tf = parent.transform;
		for (int i = tf.childCount - 1; i >= 0; i--)
		{
			DestroyPooled(tf.GetChild(i).gameObject);
		}
	}

	IEnumerator delayDestroyPooled(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		DestroyPooled(go);
	}
}
