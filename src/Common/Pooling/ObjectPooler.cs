using System.Collections.Generic;
using UnityEngine;

namespace Common.Pooling
{
    /// <summary>
    /// A pooled prefab and how many copies to make at first.
    /// </summary>
    [System.Serializable]
    public class ObjectPoolItem
    {
        public GameObject objectToPool;
        public int amountToPool = 5;
    }

    /// <summary>
    /// Keeps inactive copies of prefabs for reuse. It lives across scenes, as do the pooled
    /// objects that keep themselves; copies destroyed with a scene are dropped from their pool.
    /// </summary>
    public class ObjectPooler : MonoBehaviour
    {
        private static ObjectPooler instance;

        private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        public static ObjectPooler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("Object Pooler").AddComponent<ObjectPooler>();
                    DontDestroyOnLoad(instance.gameObject);
                }

                return instance;
            }
        }

        /// <summary>
        /// An inactive copy for the caller to place and activate; a new one when every copy is in
        /// use.
        /// </summary>
        public GameObject GetPooledObject(ObjectPoolItem item)
        {
            List<GameObject> pool;
            if (!pools.TryGetValue(item.objectToPool, out pool))
            {
                pool = new List<GameObject>();
                pools[item.objectToPool] = pool;
                for (int i = 0; i < item.amountToPool; i++)
                {
                    pool.Add(CreatePooledObject(item));
                }
            }

            pool.RemoveAll(pooled => pooled == null);
            for (int i = 0; i < pool.Count; i++)
            {
                if (!pool[i].activeSelf) return pool[i];
            }

            GameObject created = CreatePooledObject(item);
            pool.Add(created);
            return created;
        }

        private GameObject CreatePooledObject(ObjectPoolItem item)
        {
            GameObject created = Instantiate(item.objectToPool);
            created.SetActive(false);
            return created;
        }
    }
}
