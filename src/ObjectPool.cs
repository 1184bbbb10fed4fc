/*
 * Keeps instances of one prefab in a first-in, first-out queue so they can be reused instead of
 * rebuilt. Instanciate reuses the oldest recycled object, or instantiates the prefab when the
 * queue is empty. Recycle deactivates an object and parents it under the pool. Prefab must be set
 * before a call is made on an empty queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

    private GameObject prefab;

    public GameObject Prefab
    {
        get { return prefab; }
        set { prefab = value; }
    }

    private Queue<GameObject> pool;

    public int Count
    {
        get { return pool.Count; }
    }

    public void Awake()
    {
        pool = new Queue<GameObject>();
    }

    public GameObject Instanciate(Vector3 position, Quaternion rotation)
    {
        GameObject o;
        if (pool.Count < 1)
        {
            o = (GameObject)Instantiate(prefab, position, rotation);
        }
        else
        {
            o = pool.Dequeue();
            o.transform.parent = null;
            o.transform.position = position;
            o.transform.rotation = rotation;
            o.SetActive(true);
            // Unity runs Start only once per component, so reused objects get it sent again.
            // DontRequireReceiver stops objects that have no Start method from raising an error.
            o.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
        }

        return o;
    }

    public void Recycle(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.parent = gameObject.transform;
        pool.Enqueue(obj);
    }

    public void Clear()
    {
        // Only the queue's references are dropped; the pooled objects remain as inactive children
        // of this object.
        pool.Clear();
    }
}
