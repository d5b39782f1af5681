// Stand-in for the engine's (Unity's) player loop: it keeps the objects of the loaded scenes, calls the scripts'
// messages by name in the engine's frame order, runs Invoke timers, hit-tests Collider2D for the mouse messages,
// applies Destroy at the end of the frame and then a scene load that was asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal class Timer
        {
            public MonoBehaviour target; public string method; public float due, repeat;
            public Timer(MonoBehaviour target, string method, float due, float repeat) { this.target = target; this.method = method; this.due = due; this.repeat = repeat; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static Scene activeScene = new Scene("");
        internal static string pendingScene;
        static GameObject mouseOver, mousePressed;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            // The last run's objects count as destroyed, so singletons kept in static fields let go of them.
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); destroyQueue.Clear(); invokes.Clear();
            activeScene = new Scene(""); pendingScene = null;
            mouseOver = mousePressed = null;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methodCache[(type, name)] = m;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            // Unlike Unity, which logs an exception thrown from a message and goes on with the
            // frame, this stub rethrows the script's own exception, so it ends the frame and the
            // calling test.
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Awake(Component c)
        {
            if (c is Behaviour b && !b.awoken)
            {
                b.awoken = true;
                Send(c, "Awake");
                if (b.enabled) Send(c, "OnEnable");
            }
        }

        // An object becomes active or inactive in the hierarchy: Awake/OnEnable or OnDisable, children too.
        internal static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed)
                {
                    if (!on) { if (b.awoken && b.enabled) Send(b, "OnDisable"); }
                    else if (!b.awoken) Awake(b);
                    else if (b.enabled) Send(b, "OnEnable");
                }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }

        internal static void FillSerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.GetValue(c) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        // Components that get messages this frame: enabled behaviours of active objects, in creation order.
        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.live && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour b && b.enabled && !b.destroyed) list.Add(b);
            return list;
        }

        internal static List<Object> FindAll(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.live || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            }
            return list;
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            for (bool again = true; again;)
            {
                again = false;
                foreach (Behaviour b in Behaviours())
                    if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; again = true; Send(b, "Start"); }
            }
            MouseMessages();
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (Animator a in Object.FindObjectsOfType<Animator>()) a.Advance(Time.deltaTime);
            RunTimers();
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            // Unity may call OnGUI several times a frame, once per GUI event; this stub calls it
            // once, after LateUpdate.
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "OnGUI");
            EndOfFrame();
        }

        static void RunTimers()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (t.due > Time.time || !invokes.Contains(t)) continue;
                if (!t.target) { invokes.Remove(t); continue; }
                if (t.repeat >= 0f) t.due += t.repeat > 0f ? t.repeat : float.MaxValue; else invokes.Remove(t);
                if (t.target.isActiveAndEnabled || t.repeat < 0f) Send(t.target, t.method);
            }
        }

        static void MouseMessages()
        {
            GameObject hit = HitTest(Input.mousePosition);
            if (hit != mouseOver)
            {
                if (mouseOver) SendAll(mouseOver, "OnMouseExit");
                mouseOver = hit;
                if (hit) SendAll(hit, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0)) { mousePressed = hit; if (hit) SendAll(hit, "OnMouseDown"); }
            else if (Input.GetMouseButton(0)) { if (mousePressed) SendAll(mousePressed, "OnMouseDrag"); }
            if (Input.GetMouseButtonUp(0) && mousePressed)
            {
                GameObject pressed = mousePressed; mousePressed = null;
                SendAll(pressed, "OnMouseUp");
                if (pressed == hit) SendAll(pressed, "OnMouseUpAsButton");
            }
        }

        static void SendAll(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
        }

        // The top-most (nearest the camera, then the latest made) enabled 2D collider under a screen point.
        internal static GameObject HitTest(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (!cam) return null;
            Vector3 world = cam.ScreenToWorldPoint(screen);
            Collider2D best = null;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && c.OverlapPoint(world) && (best == null || c.transform.position.z <= best.transform.position.z))
                    best = c;
            return best ? best.gameObject : null;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.persistent && !go.asset) DestroyNow(go);
                activeScene = new Scene(name);
                if (EngineHost.sceneBuilders.TryGetValue(name, out Action build)) build();
                SceneManager.RaiseLoaded(activeScene);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components)
                {
                    // Unity also sends OnDestroy to each destroyed behaviour that was awoken; this
                    // stub sends only OnDisable, and only while the object is active in the
                    // hierarchy.
                    if (c is Behaviour b && b.awoken && b.enabled && go.activeInHierarchy) Send(b, "OnDisable");
                    c.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                invokes.RemoveAll(t => t.target.gameObject == go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                // As for a whole object, no OnDestroy is sent here, unlike Unity.
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(x => ReferenceEquals(x.target, c));
            }
            else o.destroyed = true;
        }

        // Instantiate: clones the hierarchy with its components, field by field, then points references that led
        // into the original at the clone's own parts; the clone's Awake runs at once.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
            foreach (Object o in map.Keys) if (map[o] is GameObject g) g.asset = false;
            if (parent != null) copy.transform.SetParent(parent, false);
            Awaken(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, asset = true };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Object from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = to.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (to is Behaviour b) { b.awoken = false; b.started = false; }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (value is IList l && value.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in l) nl.Add(Remap(item, map));
                return nl;
            }
            // A [Serializable] class held in a field is serialized by value: the clone gets its own copy.
            Type type = value?.GetType();
            if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(Flags)) f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
