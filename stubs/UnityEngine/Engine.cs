// Stands in for the Unity player loop: scene registry, life-cycle messages by reflection, frames, destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool inFrame, eofPassed;

        /// <summary>
        /// Each frame passes this fixed step to Time.Advance, whereas the length of a Unity frame
        /// follows real elapsed time.
        /// </summary>
        internal const float Step = 1f / 30f;

        // ---------- registry ----------
        static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        internal static void Register(GameObject go) { if (registered.Add(go)) objects.Add(go); }
        static void Unregister(GameObject go) { if (registered.Remove(go)) objects.Remove(go); }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Tree(c.gameObject)) yield return g;
        }

        internal static IEnumerable<Component> Walk(GameObject go, bool includeInactive, Type type)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform t in go.transform.children.ToArray())
                foreach (Component c in Walk(t.gameObject, includeInactive, type)) yield return c;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.live || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (ScriptableObject so in AssetLoader.LoadedData()) if (type.IsInstanceOfType(so)) yield return so;
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Instance method by name and parameter count, any visibility, most derived first.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
            methodCache[key] = m;
            return m;
        }

        internal static object Call(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(m, target, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
            Console.Error.WriteLine(e.ToString());
        }

        /// <summary>SendMessage: calls the method on every script of the object, any visibility.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return true;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = value != null ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0)
                                             : FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
                if (m == null) continue;
                any = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                Invoke(m, c, args);
            }
            return any;
        }

        // ---------- life cycle ----------
        internal static Component AddComponent(GameObject go, Type type, bool wake)
        {
            if (go == null || go.destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == typeof(Transform)) return go.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type.Name); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req, wake);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            Cloner.FillDefaults(c, 0);
            if (wake && go.live && go.activeInHierarchy) Wake(c);
            return c;
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject == null || !c.gameObject.live || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b && b.enabled && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        static void Unwake(Component c)
        {
            if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject g in Tree(root).ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray()) Wake(c);
            }
        }

        static void Deactivate(GameObject root)
        {
            foreach (GameObject g in Tree(root).ToList())
            {
                foreach (Component c in g.components.ToArray()) Unwake(c);
                Coroutines.StopObject(g);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go.live) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            if (!go.live) return;
            bool now = go.activeInHierarchy;
            if (now != wasActive) ActivationChanged(go, now);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (go == null || !go.live || !b.awoken || !go.activeInHierarchy || b.destroyed) return;
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        /// <summary>Marks a built tree live: registers every node and wakes what is active.</summary>
        internal static void MakeLive(GameObject root)
        {
            foreach (GameObject g in Tree(root)) { g.live = true; Register(g); }
            if (root.activeInHierarchy) Activate(root);
        }

        static List<MonoBehaviour> LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                List<Component> cs = go.components;
                for (int i = 0; i < cs.Count; i++)
                    if (cs[i] is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            }
            return list;
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var todo = LiveScripts().Where(mb => mb.awoken && !mb.started && mb.enabled).ToList();
                if (todo.Count == 0) return;
                foreach (MonoBehaviour mb in todo)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator e) Coroutines.Start(mb, e, "Start");
                }
            }
        }

        static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in LiveScripts())
            {
                if (!mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 0);
                if (m != null) Invoke(m, mb, null);
            }
        }

        // ---------- frames ----------
        internal static void Frame()
        {
            inFrame = true; eofPassed = false;
            Time.Advance(Step);
            Network.RunPending();
            RunStarts();
            // Update and LateUpdate are the only per-frame messages this frame sends; unlike
            // Unity, it calls no FixedUpdate or OnGUI.
            RunMessage("Update");
            Coroutines.Resume(false);
            RunMessage("LateUpdate");
            eofPassed = true;
            Coroutines.Resume(true);
            ProcessDestroys();
            inFrame = false;
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var nodes = Tree(go).ToList();
                if (go.live && go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in nodes)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, "OnDestroy"); }
                foreach (GameObject g in nodes)
                {
                    Coroutines.StopObject(g);
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    Unregister(g);
                }
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
                go.transform._parent = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                Unwake(c);
                if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
        }

        internal static void CallScriptableLoaded(ScriptableObject so)
        {
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        // ---------- instantiate ----------
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) CallScriptableLoaded(so);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = Cloner.CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            MakeLive(root);
            return map[original];
        }

        // ---------- reset ----------
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            registered.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            inFrame = false; eofPassed = false;
        }
    }

    /// <summary>Instantiate's copy: the tree, the components, their serialized fields with in-tree references remapped.</summary>
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject root = CloneNode(src, null, map);
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) { CopyFields(sc, kv.Value, map, 0); FillDefaults(kv.Value, 0); }
            return root;
        }

        static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, st = src.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform ch in st.children.ToArray())
                if (!ch.destroyed) CloneNode(ch.gameObject, t, map);
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            // Decimal fields count as serialized here and are copied by Instantiate, while Unity's
            // serializer skips decimal.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any non-nullable struct counts as serializable here, even without [Serializable],
            // while Unity serializes a custom struct only when it carries that attribute.
            if (t.IsValueType) return !t.IsGenericType || t.IsGenericType && Nullable.GetUnderlyingType(t) == null;
            // Jagged arrays pass this check, and nested lists pass the next one, whereas Unity
            // does not serialize an array or list whose elements are themselves arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || t == typeof(object)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        /// <summary>As the engine's deserializer leaves them: null strings become "", null lists/arrays empty,
        /// null [Serializable] class fields new instances (to a depth of 7).</summary>
        internal static void FillDefaults(object obj, int depth)
        {
            if (obj == null || depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        v = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (v is Object || v is string || t.IsValueType) continue;
                if (v is IList list) { foreach (object e in list) if (e != null && !(e is Object) && !(e is string) && !e.GetType().IsValueType) FillDefaults(e, depth + 1); }
                else FillDefaults(v, depth + 1);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (depth > 7 || !IsSerializableType(t)) return v;
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
