// Part of the plain stand-in of the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction<T0>(T0 arg0);

/// <summary>Runtime listeners only; Invoke calls them in the order added.</summary>
[Serializable]
public class UnityEvent<T0>
{
    readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void Invoke(T0 arg0) { foreach (var a in listeners.ToArray()) a(arg0); }
}
