// Part of the plain stand-in of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

[Flags] public enum HideFlags { HideInHierarchy = 1 }

/// <summary>Base of engine objects: a destroyed object compares equal to null, as in Unity.</summary>
public class Object
{
    static int lastId;
    internal int id = ++lastId;
    internal bool dead;
    string objName = "";
    public HideFlags hideFlags;
    public virtual string name { get => objName; set => objName = value; }
    internal void NewId() { id = ++lastId; dead = false; }
    internal Object Copy() => (Object)MemberwiseClone();
    static bool IsNull(Object o) => ReferenceEquals(o, null) || o.dead;
    public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object o) => o is Object x ? this == x : o == null && dead;
    public override int GetHashCode() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    /// <summary>A copy of a GameObject and its children, named "(Clone)".</summary>
    public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone(original as GameObject);
    public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindAll(typeof(T)).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new List<Component>();
    internal bool self = true, asset;
    /// <summary>
    /// A plain field that accepts any string, unlike Unity's tag property, which throws for a tag
    /// that is not defined in the project.
    /// </summary>
    public string tag = "Untagged";

    public GameObject(string name) : this(name, new Type[0]) { }
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        Engine.objects.Add(this);
        foreach (var t in components) AddComponent(t);
    }
    internal GameObject(bool raw) { }
    internal void Attach(Component c) { c.go = this; comps.Add(c); if (c is MonoBehaviour mb) Engine.behaviours.Add(mb); }

    public Transform transform => (Transform)comps[0];
    public bool activeSelf => self;
    public bool activeInHierarchy => self && !dead && (transform.p == null ? !asset : transform.p.go.activeInHierarchy);
    public void SetActive(bool value)
    {
        if (self == value) return;
        bool was = activeInHierarchy; self = value; Engine.ActivityChanged(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (type == typeof(Transform)) return transform;
        if (type == typeof(RectTransform)) return Engine.MakeRect(this);
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        Engine.WakeComponent(c);
        return c;
    }
    public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.dead) return t; return default; }
    public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.dead);
    public T[] GetComponents<T>() => comps.Where(c => !c.dead).OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect(includeInactive).OfType<T>().ToArray();
    internal IEnumerable<Component> Collect(bool inactive)
    {
        if (!inactive && !activeInHierarchy) yield break;
        foreach (var c in comps.ToArray()) if (!c.dead) yield return c;
        foreach (var k in transform.kids.ToArray()) foreach (var c in k.go.Collect(inactive)) yield return c;
    }

    /// <summary>An active object by name.</summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go?.transform;
    /// <summary>
    /// Only the getter is overridden, so setting a component's name stores it on the component and
    /// leaves the GameObject's name unchanged, while in Unity it renames the GameObject.
    /// </summary>
    public override string name => go != null ? go.name : base.name;
    /// <summary>
    /// An undefined tag just gives false in this stub; Unity also logs an error for it.
    /// </summary>
    public bool CompareTag(string t) => go != null && go.tag == t;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    /// <summary>Called by the engine when the object's activity in the hierarchy changes (after the scene load).</summary>
    internal virtual void OnActive(bool active) { }
}

public class Behaviour : Component
{
    internal bool on = true;
    public bool enabled { get => on; set { if (on == value) return; on = value; Engine.EnabledChanged(this); } }
    public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, onEnabled;
    public static void print(object message) => Debug.Log(message);
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (go != null && !go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
        return Engine.StartCoroutine(this, routine);
    }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
}

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
/// <summary>A running coroutine: steps after Update each frame until it ends, is stopped or its object is deactivated.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal bool done;
    internal int frame;
    internal double wake = -1;
    internal Coroutine wait;
    internal Coroutine() { }
}
