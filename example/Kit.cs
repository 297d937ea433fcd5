using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>What a scene file would hold, built in code: objects made without waking them, fields set by name,
    /// and the wiring that fills every serialized reference the builder left empty.</summary>
    public static class Kit
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A scene root, inactive until the scene is wired (activate it with SetActive(true)).</summary>
        public static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A child object with its components; nothing wakes while the root is inactive.</summary>
        public static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        public static T Obj<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new ArgumentException(type.Name + " has no field " + name);
        }

        /// <summary>Sets a field (public or [SerializeField] private) by name, as the inspector would.</summary>
        public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

        /// <summary>Fills what the builder left empty in the project's components below the roots: a reference to one of
        /// the project's components gets the one in its scope (the scene, or the same prefab for what sits under the
        /// prefab root); a reference to an engine component or object gets a new child named after the field; empty
        /// arrays, lists, strings and serializable classes get their empty values, as Unity's serializer leaves them.</summary>
        public static void Fill(GameObject prefabRoot, params GameObject[] sceneRoots)
        {
            var done = new HashSet<Component>();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (GameObject root in sceneRoots.Concat(prefabRoot == null ? new GameObject[0] : prefabRoot.transform.Cast<Transform>().Select(t => t.gameObject)).ToList())
                    foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                        if (done.Add(mb))
                        {
                            more = true;
                            FillComponent(mb, prefabRoot == null || root.transform.parent != prefabRoot.transform ? sceneRoots : new[] { root });
                        }
            }
        }

        static bool IsEngineType(Type t) => t == typeof(GameObject) || t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("Vallatra.Ad"));

        static void FillComponent(MonoBehaviour mb, GameObject[] scope)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (IsEngineType(t) && t.Namespace.StartsWith("UnityEngine")) break;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (f.GetValue(mb) != null) continue;
                    Type type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                    else if (typeof(Object).IsAssignableFrom(type))
                    {
                        if (IsEngineType(type)) value = NewChild(mb.transform, f.Name, type);
                        else
                        {
                            Component[] found = scope.SelectMany(r => r.GetComponentsInChildren(type)).ToArray();
                            if (found.Length == 1) value = found[0];
                        }
                    }
                    else if (!type.IsAbstract && !type.IsInterface && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
                        value = Activator.CreateInstance(type, true);
                    if (value != null) f.SetValue(mb, value);
                }
            }
        }

        static Component[] GetComponentsInChildren(this GameObject go, Type type) =>
            go.GetComponentsInChildren<Component>(true).Where(type.IsInstanceOfType).ToArray();

        static object NewChild(Transform parent, string name, Type type)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Sprite)) return new Sprite();
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            var go = Obj(name, parent);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            if (type == typeof(Vallatra.Ad.RewardVideoButton)) go.AddComponent<UnityEngine.UI.Button>();
            return go.AddComponent(type);
        }
    }
}
