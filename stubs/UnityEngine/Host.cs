// Stand-in only (no Unity counterpart): the host side of the UnityEngine stand-in. The example and
// the tests drive the game through it: build scenes, run frames, give input, read the screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Every Debug line since Reset, prefixed "Log: ", "Warning: ", "Error: " or "Exception: ".</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Raised once per frame, after coroutines and before LateUpdate.</summary>
        public static event Action FrameUpdate;
        static GameObject hovered;
        static readonly RenderTexture screenSrc = new RenderTexture(800, 600, 24), screenDest = new RenderTexture(800, 600, 24);

        /// <summary>Destroys every scene object and prefab; clears PlayerPrefs, Input, Log and Time (not Random).</summary>
        public static void Reset()
        {
            foreach (var go in Engine.scene.ToArray()) if (!go.destroyed && go.transform.parent == null) Engine.DestroyNow(go);
            foreach (var go in Engine.prefabs.ToArray()) if (!go.destroyed && go.transform.parent == null) Engine.DestroyNow(go);
            Engine.scene.Clear(); Engine.prefabs.Clear(); Engine.pendingDestroy.Clear(); Engine.coroutines.Clear();
            PlayerPrefs.DeleteAll(); Input.Clear(); Time.now = 0; Time.frameCount = 0;
            hovered = null; Graphics.LastBlitMaterial = null; Graphics.BlitCount = 0; DG.Tweening.DOTween.KillAll(); Physics.Reset();
            Log.Clear();
        }

        /// <summary>One frame of 0.02 s: Start, FixedUpdate, physics, Update, coroutines, FrameUpdate,
        /// LateUpdate, mouse-over messages, OnRenderImage, end-of-frame destroys; then time advances.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Input.BeginFrame();
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in Behaviours())
                    if (!b.started && b.enabledCalled && !b.destroyed && b.go.IsLive) { b.started = true; any = true; Engine.Send(b, "Start"); }
                if (!any) break;
            }
            CallAll("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            CallAll("Update");
            Engine.TickCoroutines();
            try { FrameUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            CallAll("LateUpdate");
            MouseOver();
            var cam = Camera.main;
            if (cam != null)
                foreach (var c in cam.go.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.enabledCalled && !mb.destroyed) Engine.Send(mb, "OnRenderImage", screenSrc, screenDest);
            Engine.ProcessDestroys();
            Time.now += Time.deltaTime;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var go in Engine.scene.ToArray())
                if (go.IsLive) foreach (var c in go.comps) if (c is MonoBehaviour mb && mb.enabledCalled) l.Add(mb);
            return l;
        }
        static void CallAll(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.enabledCalled && !b.destroyed && b.go.IsLive && Engine.Has(b, message)) Engine.Send(b, message);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / 0.02);
            for (int i = 0; i < n; i++) Step();
        }
        /// <summary>Steps until cond is true (checked before each frame) or maxSeconds of frames have run.</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            int n = (int)Math.Round(maxSeconds / 0.02);
            for (int i = 0; i < n; i++) { if (cond()) return true; Step(); }
            return cond();
        }

        /// <summary>Turns go and its hierarchy into a template outside the scene: not found, not ticked, no Awake/OnEnable.
        /// Instantiate copies it into the scene. Components added to a template later get no lifecycle either.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            var t = go.transform;
            if (t.parentInternal != null) { t.parentInternal.children.Remove(t); t.parentInternal = null; }
            Engine.SetTemplate(go, true);
            Engine.Refresh(go);
            return go;
        }

        // ---- input ----
        /// <summary>Input.GetKeyDown(k) and GetKey(k) are true during the next frame only.</summary>
        public static void PressKey(KeyCode k) => Input.queued.Add(k);

        /// <summary>The collider under Input.mousePosition (ray from Camera.main; Ignore Raycast layer skipped, triggers hit).</summary>
        public static GameObject ObjectUnderMouse()
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var ray = cam.ScreenPointToRay(Input.mousePosition);
            return Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, ~(1 << 2), QueryTriggerInteraction.Collide) && hit.collider != null
                ? hit.collider.gameObject : null;
        }

        /// <summary>The object under the mouse gets IPointerClickHandler.OnPointerClick with that button.</summary>
        public static void Click(PointerEventData.InputButton button) => Click(ObjectUnderMouse(), button);
        /// <summary>Stand-in extra: clicks a given object (e.g. a UI button), as the event system would.</summary>
        public static void Click(GameObject target, PointerEventData.InputButton button)
        {
            var ev = new PointerEventData(EventSystem.current) { button = button, position = Input.mousePosition };
            Pointer<IPointerClickHandler>(target, h => h.OnPointerClick(ev));
        }
        /// <summary>Calls the handler on the first object up from go that has one (each active, enabled handler there).</summary>
        static void Pointer<T>(GameObject go, Action<T> call)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parentInternal)
            {
                var hs = t.gameObject.GetComponents<T>();
                if (hs.Length == 0) continue;
                foreach (var h in hs)
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                    try { call(h); } catch (Exception e) { Debug.LogException(e, h as Object); }
                }
                return;
            }
        }
        static void MouseOver()
        {
            var now = ObjectUnderMouse();
            if (ReferenceEquals(now, hovered)) { if (now != null) now.SendMessageToBehaviours("OnMouseOver", null); return; }
            var prev = hovered;
            hovered = now;
            var ev = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerEnter = now };
            if (prev != null)
            {
                prev.SendMessageToBehaviours("OnMouseExit", null);
                Pointer<IPointerExitHandler>(prev, h => h.OnPointerExit(ev));
            }
            if (now != null)
            {
                now.SendMessageToBehaviours("OnMouseEnter", null);
                Pointer<IPointerEnterHandler>(now, h => h.OnPointerEnter(ev));
            }
        }

        // ---- screen ----
        /// <summary>What the screen would show: the active objects under each Canvas, indented, with texts,
        /// image sprite names, colours and fill amounts.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var go in Engine.scene.ToArray())
                if (go.IsLive && go.GetComponent<Canvas>() != null && !UnderCanvas(go.transform.parent)) Dump(go, 0, sb);
            return sb.ToString();
        }
        static bool UnderCanvas(Transform t) => t != null && (t.gameObject.GetComponent<Canvas>() != null || UnderCanvas(t.parent));
        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.comps)
            {
                if (c is Image img)
                {
                    sb.Append(" [image ").Append(img.sprite != null ? img.sprite.name : "none").Append(' ').Append(img.color);
                    if (img.fillAmount < 1) sb.Append(" fill ").Append(img.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                    sb.Append(']');
                }
                else
                {
                    // Text components (TMP_Text ...): a string member named text.
                    var t = c.GetType();
                    object text = t.GetField("text")?.GetValue(c) ?? t.GetProperty("text", typeof(string))?.GetValue(c);
                    if (text is string) sb.Append(" \"").Append(text).Append('"');
                }
            }
            sb.AppendLine();
            foreach (var t in go.transform.children.ToArray()) Dump(t.gameObject, depth + 1, sb);
        }
    }
}
