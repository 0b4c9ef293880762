// Stand-in for TrashMan (recycle bin pooling) plus this project's two list helpers on it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class TrashMan
{
    static readonly Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    static TrashMan()
    {
        Engine.Resetting += pools.Clear;
    }

    // Reuses an inactive clone of the Resources prefab, else makes one; it comes back active.
    public static GameObject spawn(string path)
    {
        if (!pools.TryGetValue(path, out var pool)) pools[path] = pool = new List<GameObject>();
        pool.RemoveAll(go => go == null);
        var item = pool.Find(go => !go.activeSelf);
        if (item == null)
        {
            item = (GameObject)Object.Instantiate(Resources.Load(path));
            pool.Add(item);
        }
        item.SetActive(true);
        return item;
    }

    // Makes a UI item for each data entry past the existing UI count and returns only the new ones.
    public static List<TUi> AddMissingItem<TData, TUi>(List<TData> dataList, List<TUi> uiList, GameObject prefab, RectTransform parent, Vector3? scale = null)
    {
        AddMissingItemToList(uiList.Count, dataList.Count, prefab, parent, out List<TUi> newItems, scale ?? Vector3.one);
        return newItems;
    }

    // newItems holds the (need - have) clones of prefab made under parent.
    public static void AddMissingItemToList<TUi>(int have, int need, GameObject prefab, RectTransform parent, out List<TUi> newItems, Vector3 scale)
    {
        newItems = new List<TUi>();
        for (int i = have; i < need; i++)
        {
            var go = Object.Instantiate(prefab);
            go.transform.SetParent(parent);
            go.transform.localScale = scale;
            newItems.Add(go.GetComponent<TUi>());
        }
    }
}
