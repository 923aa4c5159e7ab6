// Part of the plain stand-in of the Unity engine: UnityEngine.EventSystems (event system, pointer event data, handler interfaces).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems;

public abstract class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive() => isActiveAndEnabled;
}

/// <summary>Pointer events come from Engine.Swipe.</summary>
public class EventSystem : UIBehaviour
{
    public int pixelDragThreshold = 10;
}

public class BaseEventData
{
    /// <summary>
    /// The event system argument is dropped in this stub, unlike Unity, which keeps it in the event
    /// data.
    /// </summary>
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position { get; set; }
    public Vector2 delta { get; set; }
    public Vector2 pressPosition { get; set; }
    public float clickTime { get; set; }
}

public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

/// <summary>
/// Only the three drag kinds exist in this stub, with Unity's numbers; Unity's enum also has
/// pointer, scroll, select and other kinds.
/// </summary>
public enum EventTriggerType { Drag = 5, BeginDrag = 13, EndDrag }

/// <summary>Passes drag events to the entries' callbacks (how the scene hooks methods taking BaseEventData).</summary>
public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
    [Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
    public List<Entry> triggers = new List<Entry>();
    void Run(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
    public virtual void OnBeginDrag(PointerEventData eventData) => Run(EventTriggerType.BeginDrag, eventData);
    public virtual void OnDrag(PointerEventData eventData) => Run(EventTriggerType.Drag, eventData);
    public virtual void OnEndDrag(PointerEventData eventData) => Run(EventTriggerType.EndDrag, eventData);
}
