// Stand-in for Unity's UnityEngine API (GameObject), written from what the game's scripts call,
// not from Unity's sources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the components in one list with the Transform first, and registers each new object in
    /// the engine's scene list, or in its prefab list when built as a template; whether an object
    /// is active is worked out by walking up its parent chain.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool isPrefab;      // template outside the scene (Host.MakePrefab) or a copy being built
        bool m_Active = true;
        string m_Tag = "Untagged";
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            isPrefab = template;
            m_Transform = new Transform();
            m_Transform.gameObject = this;
            comps.Add(m_Transform);
            if (template) Engine.prefabs.Add(this); else Engine.scene.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        public int layer { get; set; }
        /// <summary>
        /// Any non-empty string is accepted as a tag in this stub, unlike Unity, which throws for a
        /// tag not defined in the Tag Manager; null or empty becomes "Untagged".
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.parentInternal)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }
        /// <summary>In the scene, not destroyed and active in the hierarchy: what gets messages.</summary>
        internal bool IsLive => !isPrefab && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (destroyed || m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) && !(m_Transform is RectTransform) ? ReplaceTransform(new RectTransform()) : m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Fill(c, 0);
            if (IsLive) Engine.Refresh(this);
            return c;
        }
        internal void Attach(Component c) { c.gameObject = this; comps.Add(c); }

        internal Transform ReplaceTransform(Transform nt)
        {
            var old = m_Transform;
            nt.gameObject = this;
            nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
            nt.parentInternal = old.parentInternal;
            if (old.parentInternal != null) { var sib = old.parentInternal.children; sib[sib.IndexOf(old)] = nt; }
            foreach (var ch in old.children) { ch.parentInternal = nt; nt.children.Add(ch); }
            old.children.Clear();
            comps[comps.IndexOf(old)] = nt;
            m_Transform = nt;
            old.destroyed = true;
            return nt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t && !c.destroyed) l.Add(t);
            return l.ToArray();
        }
        /// <summary>Depth first from this object; only objects active in the hierarchy unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<Component>();
            Collect(typeof(T), includeInactive, l, false);
            return l.ConvertAll(c => (T)(object)c).ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps)
                if (type.IsInstanceOfType(c) && !c.destroyed) { into.Add(c); if (firstOnly) return; }
            foreach (var ch in m_Transform.children.ToArray())
            {
                ch.gameObject.Collect(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        // ---- messages ----
        /// <summary>For the physics stand-in: the method by name on each enabled Behaviour; exceptions are logged.</summary>
        internal void SendMessageToBehaviours(string method, object arg)
        {
            foreach (var c in comps.ToArray())
                if (c is Behaviour b && b.enabled && !c.destroyed && IsLive) Engine.Send(c, method, arg);
        }

        // ---- finding (active scene objects, in creation order) ----
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.scene) if (go.name == name && go.IsLive) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.scene) if (go.m_Tag == tag && go.IsLive) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.scene) if (go.m_Tag == tag && go.IsLive) l.Add(go);
            return l.ToArray();
        }
    }
}
