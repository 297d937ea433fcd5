/*
 * Keeps inactive copies of named prefabs for reuse, so Acquire hands back a released copy before
 * instantiating a new one. Lookup goes first to the released list for the name, then to the
 * inspector-set prefabs array, matched by GameObject name. Two dictionaries share the state: one
 * maps a name to its released copies, the other maps each instance this pool created to its name.
 * Release deactivates any object but pools only those in that second map.
 */
using System.Collections.Generic;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        [SerializeField] private GameObject[] prefabs;

        private readonly Dictionary<string, List<GameObject>> released = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<GameObject, string> prefabNames = new Dictionary<GameObject, string>();

        public GameObject Acquire(string name)
        {
            return Acquire(name, false, Vector3.zero, Quaternion.identity);
        }

        public GameObject Acquire(string name, Vector3 position, Quaternion rotation)
        {
            return Acquire(name, true, position, rotation);
        }

        public void Release(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            go.SetActive(false);
            string name;
            if (!prefabNames.TryGetValue(go, out name))
            {
                return;
            }
            List<GameObject> list = GetReleased(name);
            // The Contains check stops a double Release from filing one object twice, which would
            // let two Acquire calls return the same object.
            if (!list.Contains(go))
            {
                list.Add(go);
            }
        }

        private GameObject Acquire(string name, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject go = TakeReleased(name);
            if (go == null)
            {
                GameObject prefab = FindPrefab(name);
                if (prefab == null)
                {
                    Debug.LogError("ObjectPoolManager: no prefab named '" + name + "'");
                    return null;
                }
                // Without a position, Instantiate keeps the prefab's own position and rotation.
                go = place ? Instantiate(prefab, position, rotation) : Instantiate(prefab);
                prefabNames[go] = name;
            }
            else if (place)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            go.SetActive(true);
            return go;
        }

        private GameObject TakeReleased(string name)
        {
            List<GameObject> list = GetReleased(name);
            while (list.Count > 0)
            {
                // Taking from the end hands back the most recently released object first.
                GameObject go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                // Unity's == reports a destroyed object as null, so destroyed entries are skipped.
                if (go == null)
                {
                    prefabNames.Remove(go);
                    continue;
                }
                // An entry that other code made active again after release is dropped rather than
                // handed out twice.
                if (!go.activeSelf)
                {
                    return go;
                }
            }
            return null;
        }

        private List<GameObject> GetReleased(string name)
        {
            List<GameObject> list;
            if (!released.TryGetValue(name, out list))
            {
                list = new List<GameObject>();
                released[name] = list;
            }
            return list;
        }

        private GameObject FindPrefab(string name)
        {
            if (prefabs == null)
            {
                return null;
            }
            for (int i = 0; i < prefabs.Length; i++)
            {
                if (prefabs[i] != null && prefabs[i].name == name)
                {
                    return prefabs[i];
                }
            }
            return null;
        }
    }
}
