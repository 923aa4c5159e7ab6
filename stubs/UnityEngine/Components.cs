// Part of the plain stand-in of the Unity engine: physics, rendering, camera, animator, audio and particle components as plain data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>A non-kinematic body on an active object moves by its velocity under gravity and turns by its angular velocity (rad/s) each frame.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool isKinematic;

    internal void Simulate(float dt)
    {
        if (isKinematic) return;
        velocity += Physics.gravity * dt;
        transform.position += velocity * dt;
        float w = angularVelocity.magnitude;
        if (w > 0) transform.rotation = Quaternion.AngleAxis(w * Mathf.Rad2Deg * dt, angularVelocity) * transform.rotation;
    }
}

public class Collider : Component
{
    public bool enabled = true, isTrigger;
    public Collider() { }
}
public class BoxCollider : Collider { }

public struct ContactPoint { public Collider thisCollider; }

/// <summary>What OnCollisionEnter receives: the other collider and one contact.</summary>
public class Collision
{
    public Collider collider;
    public ContactPoint[] contacts = new ContactPoint[0];
}

public static class Physics { public static Vector3 gravity = new Vector3(0, -9.81f, 0); }

public class Renderer : Component
{
    public int sortingOrder;
    public Material material;
    /// <summary>World bounds: centred on the object's position.</summary>
    public Bounds bounds => new Bounds { center = transform.position };
}
public class MeshRenderer : Renderer { }
public class SkinnedMeshRenderer : Renderer { }

public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

/// <summary>No rendering: the view's settings only.</summary>
public class Camera : Behaviour
{
    public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f;
    public bool orthographic;
}

public struct AnimatorStateInfo
{
    readonly string state;
    internal AnimatorStateInfo(string state) { this.state = state; }
    public bool IsName(string name) => name == state;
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

/// <summary>No sound: isPlaying is true from Play until Stop; the clips are blank, so a source that doesn't loop
/// stops on the next frame; a source on an inactive object doesn't play.</summary>
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public float volume = 1;
    bool playing;
    int startFrame;
    public bool isPlaying => playing && isActiveAndEnabled && (loop || Time.frameCount == startFrame);
    public void Play() { playing = true; startFrame = Time.frameCount; }
    public void Stop() => playing = false;
    internal override void OnActive(bool active) { if (!active) playing = false; }
}

/// <summary>No simulation: Play and Stop do nothing; particles exist through Emit or SetParticles and stay until the object is deactivated.</summary>
public class ParticleSystem : Component
{
    const int Max = 1000;
    List<Particle> list = new List<Particle>();
    public MainModule main => new MainModule();
    public void Play() { }
    public void Stop() { }
    public void Emit(int count)
    {
        for (int i = 0; i < count && list.Count < Max; i++) list.Add(new Particle { position = transform.position });
    }
    public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, list.Count); list.CopyTo(0, particles, 0, n); return n; }
    public void SetParticles(Particle[] particles, int size) => list = particles.Take(Math.Min(size, Max)).ToList();
    internal override void OnActive(bool active) { if (!active) list.Clear(); }

    public struct Particle { public Vector3 position; public Color32 startColor; }
    public struct MainModule { public int maxParticles => Max; }
}

public static class RenderSettings { public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f); }
public static class QualitySettings { public static float shadowDistance = 150; }
