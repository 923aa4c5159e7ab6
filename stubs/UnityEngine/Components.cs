// Part of the plain stand-in of the Unity engine: physics, rendering, camera, animator, audio and particle components as plain data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

/// <summary>A non-kinematic body on an active object moves by its velocity under gravity and turns by its angular velocity (rad/s) each frame.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool isKinematic, useGravity = true;
    public float mass = 1;
    public RigidbodyConstraints constraints;
    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    static Vector3 Change(Vector3 v, ForceMode mode, float mass) =>
        mode == ForceMode.Force ? v / mass * Time.deltaTime : mode == ForceMode.Acceleration ? v * Time.deltaTime : mode == ForceMode.Impulse ? v / mass : v;
    /// <summary>Applied to the velocity at once.</summary>
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode, mass);
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode, mass);

    internal void Simulate(float dt)
    {
        if (isKinematic) return;
        if (useGravity) velocity += Physics.gravity * dt;
        var c = (int)constraints;
        velocity = new Vector3((c & 2) != 0 ? 0 : velocity.x, (c & 4) != 0 ? 0 : velocity.y, (c & 8) != 0 ? 0 : velocity.z);
        angularVelocity = new Vector3((c & 16) != 0 ? 0 : angularVelocity.x, (c & 32) != 0 ? 0 : angularVelocity.y, (c & 64) != 0 ? 0 : angularVelocity.z);
        transform.position += velocity * dt;
        float w = angularVelocity.magnitude;
        if (w > 0) transform.rotation = Quaternion.AngleAxis(w * Mathf.Rad2Deg * dt, angularVelocity) * transform.rotation;
    }
}

public class Collider : Component
{
    public bool enabled = true, isTrigger;
    public Collider() { }
    public Rigidbody attachedRigidbody => go == null ? null : go.GetComponentInParent<Rigidbody>(true);
    public virtual Bounds bounds => new Bounds(go != null ? transform.position : Vector3.zero, Vector3.zero);
}
public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;
    public override Bounds bounds => go == null ? new Bounds(center, size) : new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
}
public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; }
public class MeshCollider : Collider { public bool convex; }

public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }

/// <summary>What OnCollisionEnter receives: the other collider and one contact.</summary>
public class Collision
{
    public Collider collider;
    public ContactPoint[] contacts = new ContactPoint[0];
    public GameObject gameObject => collider != null ? collider.gameObject : null;
    public Transform transform => collider != null ? collider.transform : null;
}

public static class Physics { public static Vector3 gravity = new Vector3(0, -9.81f, 0); }

public class Renderer : Component
{
    public bool enabled = true;
    public int sortingOrder;
    public Material[] materials = new Material[0];
    Bounds? fixedBounds;
    public Material sharedMaterial { get => materials.Length > 0 ? materials[0] : null; set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; } }
    /// <summary>The first material (a blank one is made when none is set).</summary>
    public Material material { get => sharedMaterial ?? (sharedMaterial = new Material("Default-Material")); set => sharedMaterial = value; }
    /// <summary>World bounds: the value set, else a unit box at the object's position scaled by its scale.</summary>
    public Bounds bounds { get => fixedBounds ?? new Bounds(transform.position, transform.lossyScale); set => fixedBounds = value; }
}
public class MeshRenderer : Renderer { }
public class SkinnedMeshRenderer : Renderer { }

public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

/// <summary>No rendering: Render() only counts; screen and world points convert by a plain projection of the camera's view.</summary>
public class Camera : Behaviour
{
    public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
    public bool orthographic;
    public RenderTexture targetTexture;
    public int renderCount;
    /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
    public static Camera main => Engine.FindAll(typeof(Camera)).Cast<Camera>().Where(c => c.on).OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault();
    public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
    public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
    public float aspect => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight;
    public void Render() => renderCount++;
    float Half(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        var l = transform.InverseTransformPoint(p); float h = Half(l.z);
        return h == 0 ? new Vector3(pixelWidth / 2f, pixelHeight / 2f, l.z) : new Vector3((l.x / (2 * h * aspect) + 0.5f) * pixelWidth, (l.y / (2 * h) + 0.5f) * pixelHeight, l.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 s)
    {
        float h = Half(s.z);
        return transform.TransformPoint(new Vector3((s.x / pixelWidth - 0.5f) * 2 * h * aspect, (s.y / pixelHeight - 0.5f) * 2 * h, s.z));
    }
}

public struct AnimatorStateInfo
{
    readonly string state;
    internal AnimatorStateInfo(string state) { this.state = state; }
    /// <summary>True for the current state's name, with or without a layer ("Base Layer.enter").</summary>
    public bool IsName(string name) => name == state || (state != "" && name.EndsWith("." + state));
}

/// <summary>
/// No animation: SetTrigger records the trigger, which becomes the current state. It works while the object is
/// active in the hierarchy (isInitialized); deactivating the object resets the state.
/// </summary>
public class Animator : Behaviour
{
    internal string state = "";
    public bool isInitialized => go != null && go.activeInHierarchy;
    public void SetTrigger(string name) { if (isInitialized) state = name; }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    internal override void OnActive(bool active) { if (!active) state = ""; }
}

/// <summary>No sound: isPlaying is true from Play until Stop, or until the clip's length has passed in game time
/// (a blank clip stops on the next frame; a looped source plays on); a source on an inactive object doesn't play.</summary>
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop, playOnAwake = true;
    public float volume = 1, pitch = 1;
    bool playing;
    int startFrame;
    double start;
    public bool isPlaying => playing && isActiveAndEnabled && (loop || Time.frameCount == startFrame || Engine.time < start + (clip != null ? clip.length : 0));
    public void Play() { playing = true; startFrame = Time.frameCount; start = Engine.time; }
    public void Stop() => playing = false;
    internal override void OnActive(bool active) { if (!active) playing = false; else if (playOnAwake && clip != null && on) Play(); }
}

/// <summary>No simulation: particles exist through Emit or SetParticles and stay until Clear (or deactivation).</summary>
public class ParticleSystem : Component
{
    internal List<Particle> list = new List<Particle>();
    internal int max = 1000;
    internal bool awake = true;
    public bool isPlaying { get; private set; }
    public int particleCount => list.Count;
    public MainModule main => new MainModule(this);
    IEnumerable<ParticleSystem> Systems(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    public void Play(bool withChildren = true) { foreach (var s in Systems(withChildren)) s.isPlaying = true; }
    public void Stop(bool withChildren = true) { foreach (var s in Systems(withChildren)) s.isPlaying = false; }
    public void Clear(bool withChildren = true) { foreach (var s in Systems(withChildren)) s.list.Clear(); }
    public void Emit(int count)
    {
        for (int i = 0; i < count && list.Count < max; i++)
            list.Add(new Particle { position = go != null ? transform.position : Vector3.zero, startColor = Color.white, startSize = 1, startLifetime = 5, remainingLifetime = 5 });
    }
    public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, list.Count); list.CopyTo(0, particles, 0, n); return n; }
    public void SetParticles(Particle[] particles, int size) => list = particles.Take(Math.Min(size, max)).ToList();
    internal override void OnActive(bool active) { if (!active) { isPlaying = false; list.Clear(); } else if (awake) isPlaying = true; }

    public struct Particle { public Vector3 position, velocity; public float startSize, startLifetime, remainingLifetime; public Color32 startColor; }
    public struct MainModule
    {
        readonly ParticleSystem s;
        internal MainModule(ParticleSystem s) { this.s = s; }
        public int maxParticles { get => s.max; set => s.max = value; }
        public bool playOnAwake { get => s.awake; set => s.awake = value; }
    }
}

public static class RenderSettings { public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f); }
public static class QualitySettings { public static float shadowDistance = 150; }
