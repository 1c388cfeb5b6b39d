// Stand-in for the Unity player's scene runtime: the objects of the loaded scene, activation
// (Awake, OnEnable, OnDisable), destruction, Instantiate's deep clone and the message lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static int suspended;

        internal static List<Transform> RootTransforms() { return roots.Select(g => g.transform).ToList(); }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject d in Hierarchy(c.gameObject)) yield return d;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject go in Hierarchy(r)) if (!go.destroyed) yield return go;
        }

        internal static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parentTransform; t != null; t = t.parentTransform) p = t.name + "/" + p;
            return p;
        }

        /// <summary>Runs Awake/OnEnable/OnDisable on the whole hierarchy under go as its active state now requires.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (suspended > 0) return;
            foreach (GameObject g in Hierarchy(go).ToList())
                foreach (Component c in g.components.ToArray()) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (suspended > 0 || c.destroyed || c.gameObject == null) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                if (c is Behaviour) Messages.Send(c, "Awake", null, false);
            }
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed) return;
            bool on = active && b.enabled && c.gameObject.activeInHierarchy;
            if (on && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Messages.Send(b, "OnEnable", null, false);
            }
            else if (!on && b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Send(b, "OnDisable", null, false);
                if (!c.gameObject.activeInHierarchy && b is MonoBehaviour) Coroutines.Stop((MonoBehaviour)b, r => true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void FlushDestroyed()
        {
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledCalled) { b.enabledCalled = false; Messages.Send(b, "OnDisable", null, false); }
            if (c.awoken && b != null) Messages.Send(b, "OnDestroy", null, false);
            if (c is MonoBehaviour) { Coroutines.Stop((MonoBehaviour)c, r => true); Invokes.Cancel((MonoBehaviour)c, null); }
            c.destroyed = true;
        }

        /// <summary>Destroys every object of the scene; with all set, DontDestroyOnLoad ones too.</summary>
        internal static void Clear(bool all)
        {
            foreach (GameObject go in roots.ToArray())
                if (all || !go.dontDestroyOnLoad) DestroyNow(go);
            if (all) pendingDestroy.Clear();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Unlike Unity's Instantiate, which copies only serialized fields and leaves the
                // rest at their defaults, this copies every non-readonly field of a plain asset,
                // private ones included.
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspended++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, false);
                if (placement != null) { clone.transform.position = placement.Item1; clone.transform.rotation = placement.Item2; }
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            }
            finally { suspended--; }
            RefreshActivation(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            if (src.transform.GetType() != typeof(Transform)) go.transform.ReplaceWith(src.transform.GetType());
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        /// <summary>
        /// Copies what Unity serializes: public or [SerializeField] fields of the project's classes, every
        /// field of the engine's own components; references inside the cloned hierarchy are remapped.
        /// </summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool everything)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                bool engine = everything || IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nesting passes here, so int[][] or List<List<int>> counts as serializable and gets
            // copied, whereas Unity's serializer skips arrays and lists whose elements are
            // themselves arrays or lists.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsGenericType) return false;
            // Every struct passes here, marked [Serializable] or not, while Unity serializes a
            // project's own struct only when it carries [Serializable].
            return t.IsValueType || t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v is Delegate) return null;
            if (v is Array)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in (IList)v) nl.Add(CopyValue(o, map));
                return nl;
            }
            if (v.GetType().IsValueType) return v;
            if (!v.GetType().IsSerializable) return v;
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map, IsEngineType(v.GetType()));
            return copy;
        }
    }

    /// <summary>Finds and calls Unity messages: the first method of the name walking up from the most derived class.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> cache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethod).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            cache[key] = found;
            return found;
        }

        internal static bool Has(Component target, string name) { return Find(target.GetType(), name).Length > 0; }

        /// <summary>Calls the message; the overload without parameters wins unless a value is passed.</summary>
        internal static object Call(Component target, string name, object value, bool hasValue)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = null;
            if (hasValue) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
            if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
            var ps = m.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = i == 0 && hasValue ? value : ps[i].HasDefaultValue ? ps[i].DefaultValue : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.ReportException(e.InnerException); return null; }
        }

        /// <summary>Sends a message if the component has it; returns whether it had it.</summary>
        internal static bool Send(Component target, string name, object value, bool hasValue)
        {
            if (Find(target.GetType(), name).Length == 0) return false;
            object r = Call(target, name, value, hasValue);
            // A message written as a coroutine (IEnumerator Start) runs as one.
            if (r is IEnumerator && target is MonoBehaviour) Coroutines.Start((MonoBehaviour)target, (IEnumerator)r, null);
            return true;
        }
    }
}
