// Part of the plain stand-in of the Unity engine: the host side (scene load, frame loop, messages, contacts, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine;

/// <summary>
/// What Unity does at run time, called by the host: build objects, LoadScene(), then Step()/Run() frames and
/// deliver key presses, pointer events, contacts and focus changes.
/// </summary>
public static class Engine
{
    public const float FrameTime = 1f / 60;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static double time;
    internal static int frame;
    static readonly Assembly stubs = typeof(Object).Assembly;
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>True once LoadScene has run: from then on new and activated objects wake at once.</summary>
    public static bool Loaded { get; private set; }
    /// <summary>The scene's live objects in creation order.</summary>
    public static IReadOnlyList<GameObject> Objects => objects;

    /// <summary>Destroys everything without callbacks, zeroes time, clears input and re-reads the settings.</summary>
    public static void Reset()
    {
        foreach (var g in objects) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
        objects.Clear(); behaviours.Clear(); coroutines.Clear();
        time = 0; frame = 0; Time.timeScale = 1; Loaded = false;
        Input.EndFrame(); Input.pressed = false; Input.mousePosition = Vector3.zero; Resources.cache.Clear();
        Application.Read(); Screen.Read(); Physics.gravity = new Vector3(0, -9.81f, 0);
        RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f); QualitySettings.shadowDistance = 150;
    }

    /// <summary>
    /// Fills the serialized Object-typed fields that the host left null with placeholders (a component field gets the
    /// host's single component of that type, else a new object named after the field), then wakes the active
    /// objects in creation order (Awake, then OnEnable, per behaviour). Start runs on the first frame.
    /// </summary>
    public static void LoadScene()
    {
        if (Loaded) return;
        scene = objects.Where(g => !g.asset).SelectMany(g => g.comps).ToList();
        foreach (var g in objects.ToArray()) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour) Fill(c, 0);
        scene = null;
        Loaded = true;
        foreach (var g in objects.ToArray()) if (!g.dead && g.activeInHierarchy) Wake(g);
    }

#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized is how [NonSerialized] shows
    internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
#pragma warning restore SYSLIB0050

    static List<Component> scene;

    static void Fill(Component c, int depth)
    {
        for (var t = c.GetType(); t.Assembly != stubs; t = t.BaseType)
            foreach (var f in t.GetFields(All))
                if (IsSerialized(f) && typeof(Object).IsAssignableFrom(f.FieldType) && !f.IsDefined(typeof(HideInInspector), false) && (Object)f.GetValue(c) == null)
                    f.SetValue(c, Placeholder(f.FieldType, f.Name, depth));
    }

    static Object Placeholder(Type t, string name, int depth)
    {
        if (t == typeof(GameObject)) return new GameObject(name);
        if (t == typeof(Transform)) return new GameObject(name).transform;
        if (t == typeof(RectTransform)) return new GameObject(name, typeof(RectTransform)).transform;
        if (!typeof(Component).IsAssignableFrom(t)) return Resources.Blank(t, name);
        var found = scene.Where(t.IsInstanceOfType).Take(2).ToList();
        if (found.Count == 1) return found[0];
        var go = new GameObject(name);
        var comp = go.AddComponent(t);
        if (depth < 8) foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour) Fill(c, depth + 1);
        return comp;
    }

    // ---- life cycle ----

    internal static void WakeComponent(Component c)
    {
        var g = c.go;
        if (!Loaded || g == null || !g.activeInHierarchy || c.dead) return;
        if (c is MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.on && !mb.onEnabled && !mb.dead && g.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }
        else c.OnActive(true);
    }

    static void Wake(GameObject g) { foreach (var c in g.comps.ToArray()) { if (!g.activeInHierarchy) return; WakeComponent(c); } }

    static void Sleep(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            foreach (var co in coroutines) if (co.owner == mb) co.done = true;
        }
        else c.OnActive(false);
    }

    static void Propagate(GameObject g, bool active)
    {
        if (active) Wake(g); else foreach (var c in g.comps.ToArray()) Sleep(c);
        foreach (var k in g.transform.kids.ToArray())
            if (k.go.self && g.activeInHierarchy == active && k.go.activeInHierarchy == active) Propagate(k.go, active);
    }

    internal static void ActivityChanged(GameObject g, bool was)
    {
        if (Loaded && !g.dead && g.activeInHierarchy != was) Propagate(g, !was);
    }

    internal static void EnabledChanged(Behaviour b)
    {
        if (!Loaded || !(b is MonoBehaviour mb) || b.go == null || !b.go.activeInHierarchy) return;
        if (mb.on && !mb.onEnabled) WakeComponent(mb);
        else if (!mb.on && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
    }

    internal static RectTransform MakeRect(GameObject g)
    {
        if (g.transform is RectTransform r) return r;
        var t = g.transform;
        r = new RectTransform { go = g, p = t.p, kids = t.kids, lp = t.lp, lr = t.lr, ls = t.ls };
        if (t.p != null) t.p.kids[t.p.kids.IndexOf(t)] = r;
        foreach (var k in r.kids) k.p = r;
        g.comps[0] = r; t.dead = true;
        return r;
    }

    /// <summary>Marks an object as a prefab asset: not in the scene (never active, woken or found) until instantiated.</summary>
    public static GameObject MakePrefab(GameObject g)
    {
        bool was = g.activeInHierarchy; g.asset = true; ActivityChanged(g, was);
        return g;
    }

    // ---- messages ----

    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

    internal static MethodInfo FindMethod(Type type, string name, int args)
    {
        if (methods.TryGetValue((type, name, args), out var m)) return m;
        for (var t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
            m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == args);
        return methods[(type, name, args)] = m;
    }

    /// <summary>Calls a script's method by name (any visibility); an exception is printed, not thrown.</summary>
    public static bool Call(object target, string name, params object[] args)
    {
        var m = FindMethod(target.GetType(), name, args.Length);
        if (m == null) return false;
        try { m.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        return true;
    }

    static void Send(GameObject g, string name, object arg)
    {
        if (g == null || !g.activeInHierarchy) return;
        foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb.dead) Call(mb, name, arg);
    }

    static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

    // ---- coroutines ----

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine == null) return null;
        var c = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(c);
        Advance(c);
        return c;
    }

    static void Advance(Coroutine c)
    {
        bool more;
        try { more = c.routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; }
        if (c.done) return;
        if (!more)
        {
            c.done = true;
            foreach (var w in coroutines.ToArray()) if (w.wait == c && !w.done && Ready(w)) Advance(w);
            return;
        }
        c.frame = frame + 1; c.wake = -1; c.wait = null;
        switch (c.routine.Current)
        {
            case WaitForSeconds w: c.wake = time + w.seconds; break;
            case Coroutine co: c.wait = co; break;
            case IEnumerator e: c.wait = StartCoroutine(c.owner, e); break;
        }
    }

    static bool Ready(Coroutine c) => frame >= c.frame && (c.wake < 0 || time + 1e-6 >= c.wake) && (c.wait == null || c.wait.done);

    static void RunCoroutines()
    {
        foreach (var c in coroutines.ToArray())
        {
            if (c.done) continue;
            if (c.owner.dead || c.owner.go == null || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
            if (Ready(c)) Advance(c);
        }
        coroutines.RemoveAll(c => c.done);
    }

    // ---- frames ----

    /// <summary>
    /// One frame: time advances by FrameTime, Start for new behaviours, Update, coroutine steps, the simple
    /// physics; then one-frame input (key presses) is cleared.
    /// </summary>
    public static void Step()
    {
        if (!Loaded) LoadScene();
        frame++; time += FrameTime * Time.timeScale;
        foreach (var mb in behaviours.ToArray())
            if (!mb.started && mb.awoken && mb.on && !mb.dead && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
        Each("Update");
        RunCoroutines();
        foreach (var g in objects.ToArray())
            if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (c is Rigidbody rb) rb.Simulate(Time.deltaTime);
        Input.EndFrame();
    }

    static void Each(string message)
    {
        foreach (var mb in behaviours.ToArray())
            if (mb.started && mb.on && !mb.dead && mb.go.activeInHierarchy) Call(mb, message);
    }

    /// <summary>Runs frames for that much game time (rounded to whole frames, at least one for any positive time).</summary>
    public static void Run(float seconds) { int n = seconds > 0 ? Math.Max(1, (int)Math.Round(seconds / FrameTime)) : 0; for (int i = 0; i < n; i++) Step(); }

    // ---- find ----

    internal static IEnumerable<Object> FindAll(Type type)
    {
        foreach (var g in objects.ToArray())
        {
            if (!g.activeInHierarchy) continue;
            if (type.IsInstanceOfType(g)) yield return g;
            foreach (var c in g.comps.ToArray()) if (!c.dead && type.IsInstanceOfType(c)) yield return c;
        }
    }

    // ---- instantiate ----

    internal static GameObject Clone(GameObject src)
    {
        var map = new Dictionary<Object, Object>();
        var pairs = new List<(Component, Component)>();
        var root = CopyTree(src, map, pairs);
        root.name = src.name + "(Clone)";
        foreach (var (s, d) in pairs) CopyFields(s, d, map);
        objects.AddRange(root.transform.GetComponentsInChildren<Transform>(true).Select(t => t.go));
        if (Loaded && root.activeInHierarchy) Propagate(root, true);
        return root;
    }

    static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
    {
        var g = new GameObject(true) { name = s.name, tag = s.tag, self = s.self };
        map[s] = g;
        foreach (var c in s.comps)
        {
            Component d;
            if (c is Transform t) { var n = (Transform)t.Copy(); n.p = null; n.kids = new List<Transform>(); d = n; }
            else if (c.GetType().Assembly == stubs) d = (Component)c.Copy();
            else d = (Component)Activator.CreateInstance(c.GetType(), true);
            d.NewId();
            if (d is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnabled = false; mb.on = ((Behaviour)c).on; }
            g.Attach(d);
            map[c] = d;
            if (!(c is Transform)) pairs.Add((c, d));
        }
        foreach (var k in s.transform.kids)
        {
            var kg = CopyTree(k.go, map, pairs);
            kg.transform.p = g.transform; g.transform.kids.Add(kg.transform);
        }
        return g;
    }

    static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

    static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
    {
        for (var t = s.GetType(); !bases.Contains(t); t = t.BaseType)
            foreach (var f in t.GetFields(All))
                if (!f.IsStatic && (t.Assembly == stubs || IsSerialized(f)))
                {
                    var v = f.GetValue(s);
                    f.SetValue(d, v is Object o && map.TryGetValue(o, out var m) ? m : v);
                }
    }

    // ---- host input ----

    /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
    public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

    /// <summary>Delivers OnCollisionEnter(Collision) to the behaviours of target (other is the collider touched, thisCollider target's own).</summary>
    public static void Collide(GameObject target, Collider other, Collider thisCollider)
    {
        Send(target, "OnCollisionEnter", new Collision { collider = other, contacts = new[] { new ContactPoint { thisCollider = thisCollider } } });
    }
    /// <summary>Delivers OnTriggerEnter(Collider) to the behaviours of target.</summary>
    public static void Trigger(GameObject target, Collider other) => Send(target, "OnTriggerEnter", other);

    /// <summary>OnApplicationFocus(focus), then OnApplicationPause(!focus), to every active behaviour.</summary>
    public static void SetFocus(bool focus) { ToAll("OnApplicationFocus", focus); ToAll("OnApplicationPause", !focus); }
    /// <summary>OnApplicationQuit to every active behaviour.</summary>
    public static void Quit() => ToAll("OnApplicationQuit");
    static void ToAll(string message, params object[] args) { foreach (var mb in behaviours.ToArray()) if (!mb.dead && mb.go.activeInHierarchy) Call(mb, message, args); }

    // ---- pointer (one pointer) ----

    static GameObject Handler<T>(GameObject target)
    {
        for (var t = target?.transform; t != null; t = t.p)
            if (t.go.activeInHierarchy && t.go.comps.Any(c => c is T && (!(c is Behaviour b) || b.on))) return t.go;
        return null;
    }

    static GameObject Deliver<T>(GameObject target, Action<T> call)
    {
        var g = Handler<T>(target);
        if (g != null) foreach (var c in g.comps.ToArray()) if (c is T h && (!(c is Behaviour b) || b.on)) Safe(() => call(h));
        return g;
    }

    /// <summary>
    /// Pointer down on target at from (IPointerDownHandler, bubbling up to the parents), a frame, then five drag
    /// steps to to with a frame each (IDragHandler; the first begins the drag), then the release (IPointerUpHandler
    /// to the pressed object, then IEndDragHandler).
    /// </summary>
    public static void Swipe(GameObject target, Vector2 from, Vector2 to)
    {
        var e = new PointerEventData(null) { position = from, pressPosition = from, clickTime = (float)time };
        Input.pressed = true; Input.mousePosition = from;
        var press = Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(e)) ?? target;
        var drag = Handler<IDragHandler>(target) ?? Handler<IBeginDragHandler>(target) ?? Handler<IEndDragHandler>(target) ?? target;
        Step();
        for (int i = 1; i <= 5; i++)
        {
            var pos = Vector2.Lerp(from, to, i / 5f);
            e.delta = pos - e.position; e.position = pos; Input.mousePosition = pos;
            if (i == 1) Deliver<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
            Deliver<IDragHandler>(drag, h => h.OnDrag(e));
            Step();
        }
        Input.pressed = false;
        Deliver<IPointerUpHandler>(press, h => h.OnPointerUp(e));
        Deliver<IEndDragHandler>(drag, h => h.OnEndDrag(e));
    }
}
