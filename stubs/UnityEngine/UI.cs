// Part of the plain stand-in of the Unity engine: UnityEngine.UI (graphics, buttons, toggles; no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class VertexHelper
{
    public void Clear() { }
}

[RequireComponent(typeof(RectTransform))]
public class Graphic : UIBehaviour
{
    public Color color = Color.white;
    public bool raycastTarget = true;
    public RectTransform rectTransform => transform as RectTransform;
    /// <summary>Not called by the stand-in (nothing is drawn).</summary>
    protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
}
public class Text : Graphic
{
    string t = "";
    public virtual string text { get => t; set => t = value ?? ""; }
    public Font font;
    public FontStyle fontStyle;
}
public class Image : Graphic { public Sprite sprite; }
public class RawImage : Graphic { }

public class Selectable : UIBehaviour
{
    public bool interactable { get; set; } = true;
}

/// <summary>The host calls the scene's button methods itself (its click command), so a button holds only its state.</summary>
public class Button : Selectable { }

/// <summary>
/// isOn raises onValueChanged only on a change. Turning one on in a group first turns the group's other active
/// toggles off (each raising onValueChanged(false)); turning off a group's only toggle that is on leaves it on.
/// </summary>
public class Toggle : Selectable
{
    [Serializable] public class ToggleEvent : UnityEvent<bool> { }
    public ToggleEvent onValueChanged = new ToggleEvent();
    bool isOnValue;
    ToggleGroup groupValue;
    public bool isOn
    {
        get => isOnValue;
        set
        {
            if (isOnValue == value) return;
            isOnValue = value;
            if (groupValue != null && IsActive() && (isOnValue || !groupValue.AnyTogglesOn()))
            {
                isOnValue = true;
                groupValue.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(isOnValue);
        }
    }
    /// <summary>Set once, while the toggle is off.</summary>
    public ToggleGroup group { get => groupValue; set { groupValue = value; value.toggles.Add(this); } }
}

public class ToggleGroup : UIBehaviour
{
    internal List<Toggle> toggles = new List<Toggle>();
    public void NotifyToggleOn(Toggle toggle)
    {
        foreach (var t in toggles.ToArray()) if (t != toggle && t.IsActive()) t.isOn = false;
    }
    public bool AnyTogglesOn() => toggles.Any(t => t.isOn && t.IsActive());
    public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn && t.IsActive());
}
