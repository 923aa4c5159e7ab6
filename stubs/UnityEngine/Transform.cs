// Part of the plain stand-in of the Unity engine: Transform and RectTransform (hierarchy, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>World placement is the parents' placement composed with the local one (position, rotation, scale).</summary>
public class Transform : Component, IEnumerable
{
    internal Transform p;
    internal List<Transform> kids = new List<Transform>();
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform() { }

    public Transform parent => p;
    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        p?.kids.Remove(this);
        p = parent;
        parent?.kids.Add(this);
        if (worldPositionStays) { position = wp; rotation = wr; ls = Div(wsc, p == null ? Vector3.one : p.lossyScale); }
        Engine.ActivityChanged(go, was);
    }
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    /// <summary>A child by name, or a descendant by path "a/b" (inactive ones too).</summary>
    public Transform Find(string path)
    {
        var t = this;
        foreach (var part in path.Split('/'))
        {
            t = t.kids.Find(k => k.name == part);
            if (t == null) return null;
        }
        return t;
    }

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 position { get => p == null ? lp : p.TransformPoint(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
    public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = (p == null ? value : Quaternion.Inverse(p.rotation) * value).normalized; }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);

    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    public Vector3 TransformPoint(Vector3 v) => position + rotation * Vector3.Scale(lossyScale, v);
    public Vector3 InverseTransformPoint(Vector3 v) => Div(Quaternion.Inverse(rotation) * (v - position), lossyScale);

    /// <summary>About the axis in local space.</summary>
    public void Rotate(Vector3 axis, float angle) => lr = (lr * Quaternion.AngleAxis(angle, axis)).normalized;
}

/// <summary>
/// Anchors and pivot at the centre: anchoredPosition is the local position's x and y, and the rect is sizeDelta
/// around it.
/// </summary>
public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta = new Vector2(100, 100);
    internal RectTransform() { }
    public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    public Vector2 offsetMin
    {
        get => anchoredPosition - sizeDelta * 0.5f;
        set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * 0.5f; }
    }
    public Vector2 offsetMax
    {
        get => anchoredPosition + sizeDelta * 0.5f;
        set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += d * 0.5f; }
    }
}

public static class RectTransformUtility
{
    /// <summary>The screen point in the rect's local space (UI world space is taken as screen pixels).</summary>
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        localPoint = rect.InverseTransformPoint(screenPoint);
        return true;
    }
}
