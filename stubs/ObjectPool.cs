// Stand-in for the ObjectPool utility: Spawn reuses a recycled copy of a prefab or makes a new one; Recycle keeps the copy under the pool.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool _instance;

    readonly Dictionary<GameObject, List<GameObject>> recycled = new Dictionary<GameObject, List<GameObject>>();
    readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        _instance = this;
    }

    internal GameObject Spawn(GameObject prefab, Transform parent)
    {
        List<GameObject> list;
        if (recycled.TryGetValue(prefab, out list))
            while (list.Count > 0)
            {
                GameObject copy = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (copy == null) continue;
                copy.transform.SetParent(parent);
                copy.SetActive(true);
                return copy;
            }
        GameObject made = Instantiate(prefab, parent);
        prefabOf[made] = prefab;
        made.SetActive(true);
        return made;
    }

    internal void Recycle(GameObject copy)
    {
        copy.transform.SetParent(transform);
        copy.SetActive(false);
        GameObject prefab;
        if (!prefabOf.TryGetValue(copy, out prefab)) return;
        List<GameObject> list;
        if (!recycled.TryGetValue(prefab, out list)) recycled[prefab] = list = new List<GameObject>();
        if (!list.Contains(copy)) list.Add(copy);
    }
}

public static class ObjectPoolExtensions
{
    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
    {
        T copy = prefab.Spawn(parent);
        copy.transform.position = position;
        return copy;
    }

    public static T Spawn<T>(this T prefab, Transform parent) where T : Component
    {
        return ObjectPool._instance.Spawn(prefab.gameObject, parent).GetComponent<T>();
    }

    public static void Recycle(this GameObject obj)
    {
        ObjectPool._instance.Recycle(obj);
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        obj.gameObject.Recycle();
    }
}
