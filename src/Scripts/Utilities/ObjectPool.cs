using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Utilities
{
    /// <summary>
    /// Plain pool of prefab copies: Spawn reuses a recycled copy of the prefab or instantiates a new
    /// one, Recycle deactivates a copy and keeps it for the next Spawn of its prefab.
    /// </summary>
    public static class ObjectPool
    {
        // Free copies by prefab, and the prefab of every copy made
        static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
        static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

        public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
        {
            GameObject obj;
            List<GameObject> list;

            if (!pooled.TryGetValue(prefab.gameObject, out list))
            {
                list = new List<GameObject>();
                pooled.Add(prefab.gameObject, list);
            }

            if (list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
            else
            {
                obj = Object.Instantiate(prefab.gameObject);
                spawned.Add(obj, prefab.gameObject);
            }

            Transform tr = obj.transform;
            tr.SetParent(parent, false);
            tr.position = position;
            obj.SetActive(true);

            return obj.GetComponent<T>();
        }

        /// <summary>
        /// An object that did not come from Spawn is only deactivated.
        /// </summary>
        public static void Recycle(this GameObject obj)
        {
            obj.SetActive(false);

            GameObject prefab;
            if (spawned.TryGetValue(obj, out prefab))
            {
                pooled[prefab].Add(obj);
            }
        }
    }
}
