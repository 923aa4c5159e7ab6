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
    static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
    internal static double time;
    internal static int frame;
    static PointerEventData ped;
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
        objects.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear();
        time = 0; frame = 0; Time.timeScale = 1; Loaded = false;
        Input.EndFrame(); Input.pressed = false; Input.mousePosition = Vector3.zero; ped = null; EventSystem.current = null; Resources.cache.Clear();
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
        if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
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
        {
            var ms = t.GetMethods(All).Where(x => x.Name == name && !x.IsGenericMethod).ToList();
            m = ms.FirstOrDefault(x => x.GetParameters().Length == args) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
        }
        return methods[(type, name, args)] = m;
    }

    /// <summary>Calls a script's method by name (any visibility); an exception is printed, not thrown.</summary>
    public static bool Call(object target, string name, params object[] args)
    {
        var m = FindMethod(target.GetType(), name, args.Length);
        if (m == null) return false;
        try
        {
            var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
        }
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
    /// physics, pending destroys; then one-frame input (key presses) is cleared.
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
        foreach (var d in doomed.ToArray()) if (d.due <= time + 1e-6) { doomed.Remove(d); DestroyNow(d.obj); }
        behaviours.RemoveAll(b => b.dead);
        Input.EndFrame();
    }

    static void Each(string message)
    {
        foreach (var mb in behaviours.ToArray())
            if (mb.started && mb.on && !mb.dead && mb.go.activeInHierarchy) Call(mb, message);
    }

    /// <summary>Runs frames for that much game time (rounded to whole frames, at least one for any positive time).</summary>
    public static void Run(float seconds) { int n = seconds > 0 ? Math.Max(1, (int)Math.Round(seconds / FrameTime)) : 0; for (int i = 0; i < n; i++) Step(); }

    // ---- destroy and find ----

    internal static void Destroy(Object o, float t)
    {
        if (o != null && !doomed.Any(d => ReferenceEquals(d.obj, o))) doomed.Add((o, time + t));
    }

    internal static void DestroyNow(Object o)
    {
        if (o == null) return;
        if (o is GameObject g)
        {
            var all = g.transform.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
            if (Loaded && g.activeInHierarchy) Propagate(g, false);
            foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.dead) Call(mb, "OnDestroy");
            g.transform.p?.kids.Remove(g.transform);
            foreach (var x in all) { x.dead = true; foreach (var c in x.comps) c.dead = true; objects.Remove(x); }
        }
        else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
        else if (o is Component c)
        {
            if (c.go != null && c.go.activeInHierarchy && Loaded) Sleep(c);
            if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            c.go?.comps.Remove(c);
            c.dead = true;
        }
        else o.dead = true;
    }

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

    internal static Object Clone(Object orig, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
    {
        if (orig == null) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = orig as GameObject ?? (orig as Component)?.go;
        if (src == null) { var a = orig.Copy(); a.NewId(); a.name = orig.name + "(Clone)"; return a; }
        var map = new Dictionary<Object, Object>();
        var pairs = new List<(Component, Component)>();
        var root = CopyTree(src, map, pairs);
        root.name = src.name + "(Clone)";
        foreach (var (s, d) in pairs) CopyFields(s, d, map);
        var rt = root.transform;
        if (parent != null) { rt.p = parent; parent.kids.Add(rt); if (stays) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; } }
        if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
        var all = rt.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
        objects.AddRange(all);
        if (Loaded && root.activeInHierarchy) Propagate(root, true);
        return orig is GameObject ? root : map[orig];
    }

    static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
    {
        var g = new GameObject(true) { name = s.name, tag = s.tag, self = s.self, hideFlags = s.hideFlags };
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
                if (!f.IsStatic && (t.Assembly == stubs || IsSerialized(f))) f.SetValue(d, CopyValue(f.GetValue(s), map));
    }

    static object CopyValue(object v, Dictionary<Object, Object> map)
    {
        switch (v)
        {
            case Object o: return map.TryGetValue(o, out var m) ? m : o;
            case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
            case Array a:
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object x) na.SetValue(CopyValue(x, map), i);
                return na;
            case IList l when v.GetType().IsGenericType:
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(CopyValue(x, map));
                return nl;
            default: return v;
        }
    }

    // ---- host input ----

    /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
    public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

    /// <summary>Delivers OnCollisionEnter(Collision) to the behaviours of target (other is the collider touched).</summary>
    public static void Collide(GameObject target, Collider other, Collider thisCollider = null, Vector3? point = null)
    {
        thisCollider = thisCollider ?? target.GetComponentInChildren<Collider>(true);
        var p = point ?? (thisCollider != null && thisCollider.go != null ? thisCollider.transform.position : target.transform.position);
        var c = new Collision { collider = other, contacts = new[] { new ContactPoint { point = p, normal = Vector3.up, thisCollider = thisCollider, otherCollider = other } } };
        Send(target, "OnCollisionEnter", c);
    }
    /// <summary>Delivers OnTriggerEnter(Collider) to the behaviours of target.</summary>
    public static void Trigger(GameObject target, Collider other) => Send(target, "OnTriggerEnter", other);

    /// <summary>OnApplicationFocus(focus), then OnApplicationPause(!focus), to every active behaviour.</summary>
    public static void SetFocus(bool focus) { ToAll("OnApplicationFocus", focus); ToAll("OnApplicationPause", !focus); }
    /// <summary>OnApplicationQuit to every active behaviour.</summary>
    public static void Quit() => ToAll("OnApplicationQuit");
    static void ToAll(string message, params object[] args) { foreach (var mb in behaviours.ToArray()) if (!mb.dead && mb.go.activeInHierarchy) Call(mb, message, args); }

    // ---- pointer (one pointer, id 0, left button) ----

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

    static void Press(Vector2 pos, bool down) { Input.pressed = down; Input.mousePosition = pos; }

    static void Move(Vector2 pos)
    {
        ped.delta = pos - ped.position; ped.position = pos;
        Input.mousePosition = pos;
    }

    /// <summary>Presses the pointer on target at a screen position (IPointerDownHandler, bubbling up to the parents).</summary>
    public static void PointerDown(GameObject target, Vector2 position)
    {
        ped = new PointerEventData(EventSystem.current) { position = position, pressPosition = position, clickTime = (float)time, eligibleForClick = true };
        Press(position, true);
        ped.pointerPress = Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(ped)) ?? Handler<IPointerClickHandler>(target);
        ped.pointerDrag = Handler<IDragHandler>(target) ?? Handler<IBeginDragHandler>(target) ?? Handler<IEndDragHandler>(target);
    }

    public static void BeginDrag(GameObject target, Vector2 position)
    {
        if (ped == null) PointerDown(target, position);
        Move(position);
        ped.dragging = true;
        if (ped.pointerPress != ped.pointerDrag) ped.eligibleForClick = false;
        Deliver<IBeginDragHandler>(ped.pointerDrag ?? target, h => h.OnBeginDrag(ped));
    }

    /// <summary>Moves the pressed pointer (IDragHandler); the first move begins the drag.</summary>
    public static void Drag(GameObject target, Vector2 position)
    {
        if (ped == null || !ped.dragging) BeginDrag(target, position);
        else Move(position);
        Deliver<IDragHandler>(ped.pointerDrag ?? target, h => h.OnDrag(ped));
    }

    public static void EndDrag(GameObject target, Vector2 position)
    {
        if (ped == null || !ped.dragging) return;
        if (position != ped.position) Move(position);
        ped.dragging = false;
        Deliver<IEndDragHandler>(ped.pointerDrag ?? target, h => h.OnEndDrag(ped));
    }

    /// <summary>Releases the pointer: PointerUp, PointerClick (when no drag took the press away), then EndDrag.</summary>
    public static void PointerUp(GameObject target, Vector2 position)
    {
        if (ped == null) PointerDown(target, position);
        if (position != ped.position) Move(position);
        Press(position, false);
        var e = ped;
        Deliver<IPointerUpHandler>(e.pointerPress ?? target, h => h.OnPointerUp(e));
        if (e.eligibleForClick && e.pointerPress != null && Handler<IPointerClickHandler>(target) == e.pointerPress)
            Deliver<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
        if (e.dragging) EndDrag(target, position);
        ped = null;
    }

    /// <summary>Pointer down at from, a frame, then dragFrames drag steps to to with a frame each, then release.</summary>
    public static void Swipe(GameObject target, Vector2 from, Vector2 to, int dragFrames = 5)
    {
        PointerDown(target, from);
        Step();
        dragFrames = Math.Max(1, dragFrames);
        for (int i = 1; i <= dragFrames; i++) { Drag(target, Vector2.Lerp(from, to, (float)i / dragFrames)); Step(); }
        PointerUp(target, to);
    }
}
