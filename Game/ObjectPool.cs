using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses GameObjects by prefab name. Released objects wait, inactive, under the pool's holder.
/// </summary>
public class ObjectPool
{
    static Transform holder;
    static Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
    static HashSet<GameObject> released = new HashSet<GameObject>();
    // The prefab name each object was made from: FieldItem renames its object after its item code.
    static Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();

    static Transform Holder
    {
        get
        {
            // When the scene is gone (the holder destroyed), so is everything kept.
            if (holder == null)
            {
                holder = new GameObject("ObjectPool").transform;
                pools.Clear();
                released.Clear();
                names.Clear();
            }
            return holder;
        }
    }

    public static GameObject Obtain(string name, Transform parent = null)
    {
        Transform h = Holder;
        GameObject go;
        List<GameObject> pool;
        if (pools.TryGetValue(name, out pool) && pool.Count > 0)
        {
            go = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            released.Remove(go);
        }
        else
        {
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
                return null;
            go = (GameObject)Object.Instantiate(prefab);
            names[go] = name;
        }

        go.name = name;
        go.SetActive(true);
        go.transform.SetParent(parent);

        foreach (MonoBehaviour item in go.GetComponentsInChildren<MonoBehaviour>(false))
        {
            if (item is IPoolItem)
                ((IPoolItem)item).AwakePoolItem();
        }
        return go;
    }

    public static void Release(GameObject go)
    {
        Transform h = Holder;
        // Marked first, so a release from inside the callbacks does nothing.
        if (go == null || !released.Add(go))
            return;

        foreach (MonoBehaviour item in go.GetComponentsInChildren<MonoBehaviour>(false))
        {
            // A child that its parent's callback already released is not called again.
            if (item is IPoolItem && (item.gameObject == go || !released.Contains(item.gameObject)))
                ((IPoolItem)item).OnReleasePoolItem();
        }

        go.SetActive(false);
        go.transform.SetParent(h);

        string name;
        if (!names.TryGetValue(go, out name))
            name = go.name;
        List<GameObject> pool;
        if (!pools.TryGetValue(name, out pool))
            pools[name] = pool = new List<GameObject>();
        pool.Add(go);
    }
}
