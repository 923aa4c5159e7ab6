// Part of the plain stand-in of the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

/// <summary>Runtime listeners only; Invoke calls them in the order added.</summary>
public abstract class UnityEventBase
{
    internal readonly List<Delegate> listeners = new List<Delegate>();
}
[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
}
[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
}
