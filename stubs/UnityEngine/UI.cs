// Part of the plain stand-in of the Unity engine: UnityEngine.UI (graphics, buttons, toggles; no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class VertexHelper : IDisposable
{
    public int currentVertCount { get; private set; }
    public void Clear() => currentVertCount = 0;
    public void Dispose() { }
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
public class MaskableGraphic : Graphic { public bool maskable = true; }

public class Text : MaskableGraphic
{
    string t = "";
    public virtual string text { get => t; set => t = value ?? ""; }
    public Font font;
    public FontStyle fontStyle;
    public int fontSize = 14;
}
public class Image : MaskableGraphic
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    float fill = 1;
    public Sprite sprite;
    public Type type;
    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
}
public class RawImage : MaskableGraphic { public Texture texture; }

public class Selectable : UIBehaviour
{
    bool inter = true;
    public Graphic targetGraphic;
    public bool interactable { get => inter; set => inter = value; }
    public virtual bool IsInteractable() => inter;
}

/// <summary>A tap (pointer click) on an active, interactable button invokes onClick.</summary>
public class Button : Selectable, IPointerClickHandler
{
    [Serializable] public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();
    public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
}

/// <summary>
/// isOn raises onValueChanged only on a change. Turning one on in a group first turns the group's other active
/// toggles off (each raising onValueChanged(false)); a group that doesn't allow switching off keeps one on.
/// </summary>
public class Toggle : Selectable, IPointerClickHandler
{
    [Serializable] public class ToggleEvent : UnityEvent<bool> { }
    public ToggleEvent onValueChanged = new ToggleEvent();
    public Graphic graphic;
    bool isOnValue;
    ToggleGroup groupValue;
    public bool isOn { get => isOnValue; set => Set(value, true); }
    public void SetIsOnWithoutNotify(bool value) => Set(value, false);
    public ToggleGroup group
    {
        get => groupValue;
        set
        {
            groupValue?.UnregisterToggle(this);
            groupValue = value;
            if (value == null) return;
            value.RegisterToggle(this);
            if (isOnValue && IsActive()) value.NotifyToggleOn(this);
        }
    }
    void Set(bool value, bool notify)
    {
        if (isOnValue == value) return;
        isOnValue = value;
        if (groupValue != null && IsActive() && (isOnValue || (!groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff)))
        {
            isOnValue = true;
            groupValue.NotifyToggleOn(this, notify);
        }
        if (notify) onValueChanged.Invoke(isOnValue);
    }
    public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
}

public class ToggleGroup : UIBehaviour
{
    public bool allowSwitchOff;
    internal List<Toggle> toggles = new List<Toggle>();
    public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
    public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);
    public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
    {
        foreach (var t in toggles.ToArray())
            if (t != toggle && t.IsActive()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
    }
    public bool AnyTogglesOn() => toggles.Any(t => t.isOn && t.IsActive());
    public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn && t.IsActive());
    public void SetAllTogglesOff(bool sendCallback = true)
    {
        bool old = allowSwitchOff; allowSwitchOff = true;
        foreach (var t in toggles.ToArray()) if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
        allowSwitchOff = old;
    }
}
