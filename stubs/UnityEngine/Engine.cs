// Stand-in for Unity's engine: the members that the scripts call, played plainly. There is no sound,
// drawing or full physics: what would be heard or seen is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// Not Unity's: plays the frames of Unity's player loop, and keeps the scene.
public static class Engine
{
    public static List<GameObject> all = new(), doomed = new();
    static List<(MonoBehaviour owner, IEnumerator routine, int frame, float at)> routines = new();
    static HashSet<MonoBehaviour> awoken = new(), started = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();
    static int frame;
    public static bool quit;

    // Takes an object out of the scene, as a prefab: it is only cloned.
    public static GameObject Prefab(GameObject prefab) { all.Remove(prefab); return prefab; }

    // Plays one frame that lasts the given seconds.
    public static void Frame(float seconds)
    {
        frame++;
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        // Awake and Start run at the start of the next frame for every behaviour added since the
        // last frame. In Unity, Awake runs as soon as the component is added to, or instantiated
        // on, an active object.
        Each(awoken, "Awake");
        Each(started, "Start");
        Physics();
        Each(null, "Update");
        foreach (var r in routines.ToList())
        {
            // Only membership in Engine.all keeps a coroutine running, so it goes on while its
            // object is inactive. Unity stops an object's coroutines when the object is
            // deactivated.
            bool alive = all.Contains(r.owner.gameObject);
            if (!alive || frame > r.frame && Time.time >= r.at)
            {
                routines.Remove(r);
                if (alive) Step(r.owner, r.routine);
            }
        }
        doomed.ForEach(Remove);
        doomed.Clear();
        Input.down = Input.up = false;
        if (SceneManager.loading != null) SceneManager.Load();
    }

    static void Each(HashSet<MonoBehaviour> once, string message)
    {
        foreach (MonoBehaviour m in Live<MonoBehaviour>())
            if (m.gameObject.Live && (once == null || once.Add(m))) m.Send(message);
    }

    // A body's collider that starts to overlap a trigger sends OnTriggerEnter2D to both objects.
    static void Physics()
    {
        foreach (Rigidbody2D b in Live<Rigidbody2D>())
        {
            b.transform.position += new Vector3(b.velocity.x, b.velocity.y) * Time.deltaTime;
            b.velocity = b.velocity * (1 / (1 + Time.deltaTime * b.drag));
        }
        var now = new HashSet<(Collider2D, Collider2D)>();
        List<Collider2D> colliders = Live<Collider2D>();
        foreach (Collider2D a in colliders)
            foreach (Collider2D t in colliders)
            {
                Vector3 d = a.transform.position - t.transform.position;
                // Only the collider whose object has a Rigidbody2D is checked against triggers
                // here. Unity also reports an overlap when only the trigger's object has the body.
                if (t.isTrigger && a.gameObject != t.gameObject && a.GetComponent<Rigidbody2D>() != null
                    && Math.Abs(d.x) * 2 < a.size.x + t.size.x && Math.Abs(d.y) * 2 < a.size.y + t.size.y
                    && now.Add((a, t)) && !touching.Contains((a, t)))
                {
                    Send(t.gameObject, a);
                    Send(a.gameObject, t);
                }
            }
        touching = now;
    }

    static void Send(GameObject g, Collider2D other)
    {
        foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) m.Send("OnTriggerEnter2D", other);
    }

    static void Remove(GameObject g)
    {
        all.Remove(g);
        g.transform.parent = null;
        foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
    }

    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, frame, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
    }

    internal static GameObject Clone(GameObject source, Transform parent, Vector3 at)
    {
        GameObject copy = new GameObject(source.name) { tag = source.tag };
        copy.transform.position = at;
        copy.transform.parent = parent;
        copy.SetActive(source.activeSelf);
        foreach (Component c in source.components.Skip(1)) copy.components.Add(c.Copy(copy));
        foreach (Transform child in source.transform.children)
            Clone(child.gameObject, copy.transform, at + child.position - source.transform.position);
        return copy;
    }

    internal static List<T> Live<T>() => all.Where(g => g.Live).SelectMany(g => g.components.OfType<T>()).ToList();
    internal static void Log(string text) => Console.WriteLine($"{Time.time,6:F2} s  {text}");
}

public class Object
{
    public string name;

    // For a component, the clone is that component on the cloned object.
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        GameObject copy = Engine.Clone(source, parent, parent.position + source.transform.position);
        return (original is Component c ? copy.components[source.components.IndexOf(c)] : (Object)copy) as T;
    }

    // Takes the object and its children out of the scene at the end of the frame.
    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.all.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf = true;
    internal bool Live => activeSelf && Engine.all.Contains(this) && (transform.parent?.gameObject.Live ?? true);

    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string tag) => this.tag == tag;
    public static GameObject FindGameObjectWithTag(string tag) => Engine.all.FirstOrDefault(g => g.Live && g.CompareTag(tag));

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);

    internal Component Copy(GameObject to)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = to;
        return copy;
    }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
    public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

    IEnumerator Later(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Send(methodName);
    }

    // Calls the script's method of that name, if any, private too.
    internal void Send(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

// The position is the world position; children move with their parent.
public class Transform : Component
{
    Vector3 world;
    Transform up;
    public List<Transform> children = new();

    public Vector3 position
    {
        get => world;
        set { foreach (Transform child in children) child.position += value - world; world = value; }
    }

    public Transform parent
    {
        get => up;
        set { up?.children.Remove(this); up = value; up?.children.Add(this); }
    }

    /// <summary>
    /// Only a direct child with exactly that name matches. Unity's Find also follows paths such as
    /// "a/b".
    /// </summary>
    public Transform Find(string n) => children.Find(c => c.gameObject.name == n);

    public void DetachChildren() => children.ToList().ForEach(child => child.parent = null);
}

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

/// <summary>
/// The == operator of a record struct compares exactly, whereas Unity's Vector3 == allows a tiny
/// difference.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public Vector3(float x, float y) : this(x, y, 0) { }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 d = target - current;
        float length = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
    }
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

public record WaitForSeconds(float seconds);

public class SerializeField : Attribute { }

public static class Debug
{
    public static void LogError(object message) => Engine.Log("error: " + message);
}

public static class Application
{
    public static void Quit() { Engine.quit = true; Engine.Log("quit"); }
}

public static class Input
{
    public static Vector3 mousePosition;
    internal static bool down, held, up;
    public static bool GetMouseButtonDown(int button) => down;
    /// <summary>
    /// The button argument is ignored, so every button reports the one simulated button. Unity
    /// tracks each button separately.
    /// </summary>
    public static bool GetMouseButton(int button) => held;
    public static bool GetMouseButtonUp(int button) => up;
    // Not Unity's: the user's button goes down, or up, before the next frame.
    public static void Press() => down = held = true;
    public static void Release() { up = true; held = false; }
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

    // Orthographic: 60 pixels a unit from the middle of an 800 by 600 screen.
    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 400) / 60, (p.y - 300) / 60, p.z);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public bool freezeRotation;
    public float drag;

    // Over one physics step of 0.02 s, with a mass of 1.
    public void AddForce(Vector2 force) => velocity += force * 0.02f;
}

// A box of its size around its object's position.
public class Collider2D : Component
{
    public Vector2 size = new(1, 1);
    public bool isTrigger;
}

public record struct RaycastHit2D(Collider2D collider);

public static class Physics2D
{
    // With direction zero, the collider under the point.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Linecast(origin, origin + direction * 1e6f);

    // The first collider that the segment meets from its start.
    public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
    {
        Collider2D hit = null;
        float first = 2;
        foreach (Collider2D c in Engine.Live<Collider2D>())
        {
            Vector2 p = c.transform.position;
            float lo = 0, hi = 1;
            if (Slab(start.x, end.x - start.x, p.x, c.size.x, ref lo, ref hi)
                && Slab(start.y, end.y - start.y, p.y, c.size.y, ref lo, ref hi) && lo < first)
            {
                first = lo;
                hit = c;
            }
        }
        return new RaycastHit2D(hit);
    }

    // Narrows [lo, hi], the part of the segment inside the box on one axis.
    static bool Slab(float o, float d, float centre, float size, ref float lo, ref float hi)
    {
        if (d == 0) return Math.Abs(o - centre) <= size / 2;
        float a = (centre - size / 2 - o) / d, b = (centre + size / 2 - o) / d;
        lo = Math.Max(lo, Math.Min(a, b));
        hi = Math.Min(hi, Math.Max(a, b));
        return lo <= hi;
    }
}

public class LineRenderer : Component
{
    public bool enabled = true, useWorldSpace;
    public int positionCount, numCapVertices;
    public AnimationCurve widthCurve;
    public Vector3[] positions = new Vector3[2];

    /// <summary>
    /// Only indices 0 and 1 exist whatever positionCount is set to. Unity sizes the line by
    /// positionCount.
    /// </summary>
    public void SetPosition(int index, Vector3 position) { positions[index] = position; Engine.Log($"{gameObject.name}'s line {index} at {position}"); }
}

public class AnimationCurve { }

public class Animator : Component
{
    public string state;

    public void Play(string stateName) { state = stateName; Engine.Log($"{gameObject.name} plays {stateName}"); }
}

public class AudioSource : Component
{
    public AudioClip clip;
    public float time;
    public List<AudioClip> played = new();

    public void Play() { played.Add(clip); Engine.Log($"{gameObject.name} plays {clip.name} from {time} s"); }
    /// <summary>
    /// volumeScale is ignored here, unlike in Unity.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); Engine.Log($"{gameObject.name} plays {clip.name} once"); }
}

public class AudioClip : Object { }

public class ParticleSystem : Component { }
