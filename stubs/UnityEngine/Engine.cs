// Stand-in for Unity's engine internals behind the UnityEngine API (scene lists, messages,
// lifecycle, serializer defaults, Instantiate copying, coroutines); written from what the game's
// scripts rely on, not from Unity's sources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();    // creation order
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // ---- messages: found by name at any access level, base classes included ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var mi in t.GetMethods(All))
                    if (mi.Name == name && mi.GetParameters().Length <= 2 && !mi.ContainsGenericParameters
                        && !found.Exists(f => f.GetBaseDefinition() == mi.GetBaseDefinition())) found.Add(mi);
            return methodCache[(type, name)] = found.ToArray();
        }
        internal static bool Has(object target, string name) => Methods(target.GetType(), name).Length > 0;

        /// <summary>Calls the message if the object has it; an exception is logged with the object and the caller goes on.</summary>
        internal static void Send(Object target, string name, object a, object b)
        {
            foreach (var mi in Methods(target.GetType(), name))
                if (mi.GetParameters().Length == 2)
                {
                    try { mi.Invoke(target, new[] { a, b }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
                    return;
                }
        }
        internal static void Send(Object target, string name, object arg = null)
        {
            MethodInfo pick = null;
            foreach (var mi in Methods(target.GetType(), name))
            {
                var ps = mi.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = mi; break; }
                if (ps.Length == 0 && pick == null) pick = mi;
            }
            if (pick == null) return;
            try { pick.Invoke(target, pick.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
        }

        // ---- lifecycle: Awake/OnEnable/OnDisable follow whether each component is live ----
        internal static void Refresh(GameObject go, bool children = true)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.destroyed || c.go != go) continue;
                if (go.IsLive && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
                bool want = go.IsLive && c.EnabledSelf && !c.destroyed && c.awoken;
                if (want && !c.enabledCalled) { c.enabledCalled = true; Send(c, "OnEnable"); }
                else if (!want && c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
            }
            if (!go.IsLive)
                foreach (var co in coroutines) if (co.owner.go == go) co.done = true;
            if (children)
                foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void SetTemplate(GameObject go, bool template)
        {
            if (go.isPrefab != template)
            {
                go.isPrefab = template;
                (template ? scene : prefabs).Remove(go);
                (template ? prefabs : scene).Add(go);
            }
            foreach (var t in go.transform.children) SetTemplate(t.gameObject, template);
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    go.transform.parentInternal?.children.Remove(go.transform);
                    go.transform.parentInternal = null;
                    DestroyTree(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.", t);
                    break;
                case Component c:
                    if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.go?.comps.Remove(c);
                    foreach (var co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
                    break;
                case ScriptableObject so:
                    if (so.enabledCalled) { so.enabledCalled = false; Send(so, "OnDisable"); }
                    Send(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
            foreach (var co in coroutines) if (co.owner.go == go) co.done = true;
            foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (var c in go.comps.ToArray())
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            foreach (var c in go.comps) c.destroyed = true;
            go.destroyed = true;
            scene.Remove(go);
            prefabs.Remove(go);
        }
        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.FindAll(p => p.at <= Time.time + 1e-4f);
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.at <= Time.time + 1e-4f);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        // ---- serializer: which fields Unity would serialize ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(All))
                {
                    if (fi.IsStatic || fi.IsInitOnly || fi.IsLiteral || fi.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Fields marked with Odin's OdinSerializeAttribute count as serialized here,
                    // so Instantiate copies them and Fill gives them instances; Unity's own
                    // serializer skips them.
                    if (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true) || HasAttr(fi, "OdinSerializeAttribute")) list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }
        static bool HasAttr(FieldInfo fi, string name)
        {
            foreach (var a in fi.GetCustomAttributesData()) if (a.AttributeType.Name == name) return true;
            return false;
        }
        /// <summary>A class whose values Unity serializes inline: [Serializable] user classes and UnityEvents.</summary>
        internal static bool IsInlineClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t != typeof(string) && t.Assembly != typeof(object).Assembly
            && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        static bool IsGeneric(Type t, Type def) => t.IsGenericType && t.GetGenericTypeDefinition() == def;

        /// <summary>Null serialized strings (""), arrays, Lists, Dictionaries, UnityEvents and [Serializable] class values get new instances (as Unity's serializer leaves them).</summary>
        internal static void Fill(object obj, int depth)
        {
            if (obj == null || depth > 7) return;
            foreach (var fi in SerializedFields(obj.GetType()))
            {
                var ft = fi.FieldType;
                var v = fi.GetValue(obj);
                if (v == null)
                {
                    try
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (IsGeneric(ft, typeof(List<>)) || IsGeneric(ft, typeof(Dictionary<,>)) || IsInlineClass(ft)) v = Activator.CreateInstance(ft, true);
                        if (v != null) fi.SetValue(obj, v);
                    }
                    catch (Exception) { v = null; }
                }
                if (v != null && IsInlineClass(v.GetType())) Fill(v, depth + 1);
            }
        }

        // ---- Instantiate ----
        static readonly object Keep = new object();   // "not serialized: leave the copy's own value"

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                Fill(copy, 0);
                copy.name = so.name + "(Clone)";
                copy.Start();
                return copy;
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = (Object)Activator.CreateInstance(original.GetType(), true); CopyFields(original, o, new Dictionary<Object, Object>(), 0); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>();
            var root = Build(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component oc) { CopyFields(oc, pair.Value, map, 0); Fill(pair.Value, 0); }
            var rt = root.transform;
            if (parent != null) { rt.parentInternal = parent; parent.children.Add(rt); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent != null && worldStays)
            {
                rt.position = src.transform.position; rt.rotation = src.transform.rotation;
            }
            SetTemplate(root, parent != null && parent.gameObject.isPrefab);
            Refresh(root);
            return map[original];
        }
        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            foreach (var c in src.comps)
            {
                if (c.destroyed) continue;
                if (c is Transform) { map[c] = go.transform; continue; }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var ct in src.transform.children)
            {
                var child = Build(ct.gameObject, map);
                child.transform.parentInternal = go.transform;
                go.transform.children.Add(child.transform);
            }
            return go;
        }
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var fi in SerializedFields(from.GetType()))
            {
                var v = CopyValue(fi.GetValue(from), map, depth);
                if (v != Keep) fi.SetValue(to, v);
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 7) return Keep;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v; var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1); n.SetValue(e == Keep ? a.GetValue(i) : e, i); }
                return n;
            }
            if (IsGeneric(t, typeof(List<>)))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = CopyValue(item, map, depth + 1); n.Add(e == Keep ? item : e); }
                return n;
            }
            // Entries are copied one by one, keys and values alike; Unity's own serializer skips
            // dictionaries, so in Unity an Instantiate copy keeps only what the class's
            // initializers put there.
            if (IsGeneric(t, typeof(Dictionary<,>)))
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry kv in (IDictionary)v)
                {
                    var k = CopyValue(kv.Key, map, depth + 1); var e = CopyValue(kv.Value, map, depth + 1);
                    n[k == Keep ? kv.Key : k] = e == Keep ? kv.Value : e;
                }
                return n;
            }
            // The copy keeps the value's runtime type; Unity's serializer, without
            // SerializeReference, stores the field's declared type, so there a subclass value
            // comes back as that type and loses its own fields.
            if (IsInlineClass(t))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }

        // ---- coroutines ----
        /// <summary>Moves the coroutine on if what it waits for is over; nested IEnumerators run inline.</summary>
        internal static void Advance(Coroutine co, bool starting = false)
        {
            if (!starting && co.yieldFrame >= Time.frameCount) return;
            for (int guard = 0; guard < 10000 && !co.done; guard++)
            {
                if (!starting && !Ready(co)) return;
                starting = false;
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    co.wait = Keep;   // the parent goes on at once
                    continue;
                }
                var y = top.Current;
                co.yieldFrame = Time.frameCount;
                co.wait = y;
                switch (y)
                {
                    case WaitForSeconds w: co.resumeAt = Time.now + w.seconds; return;
                    case CustomYieldInstruction cy: if (cy.keepWaiting) return; co.wait = Keep; continue;
                    case IEnumerator nested: co.stack.Push(nested); co.wait = Keep; starting = true; continue;
                    case Coroutine other: if (!other.done) return; co.wait = Keep; continue;
                    default: return;   // null and anything else: next frame
                }
            }
        }
        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.now >= co.resumeAt - 1e-4;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                default: return true;
            }
        }
        internal static void TickCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.owner.go != null && co.owner.go.IsLive && !co.owner.destroyed) Advance(co);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }
    }
}
