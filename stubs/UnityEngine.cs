// A plain stand-in for the Unity engine, which cannot run here: only the types and members that
// src/ calls, plus the host's calls (SceneManager.Register, Engine.Frame, Run and Scene, Input.Press and
// Release). Nothing is drawn or played: objects are boxes on a plane and frames are fixed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public static GameObject Instantiate(GameObject original) =>
        Instantiate(original, original.transform.localPosition, original.transform.rotation);

    /// <summary>
    /// Copies only the components, shallowly, then Engine.Wake calls Awake; unlike Unity, which
    /// clones the whole hierarchy, the children of original are not copied.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.localPosition = position;
        copy.transform.rotation = rotation;
        foreach (var component in original.components)
        {
            var part = (Component)component.MemberwiseClone();
            part.gameObject = copy;
            copy.components.Add(part);
        }
        Engine.Wake(copy);
        return copy;
    }

    /// <summary>
    /// Removes at once, with its children and timers; Unity waits until the end of the frame to
    /// destroy an object.
    /// </summary>
    public static void Destroy(GameObject obj) => Engine.Remove(obj);
}

public class GameObject : Object
{
    /// <summary>
    /// Any string is taken as a tag here, while Unity throws for a tag not defined in the project.
    /// </summary>
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    internal bool live;

    // A live object belongs to the scene now running; a prefab is not live.
    public GameObject(string name = "GameObject", bool live = true)
    {
        this.name = name;
        this.live = live;
        transform = new Transform { gameObject = this };
        if (live) Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string tag) => this.tag == tag;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

// Keeps its local position when parented; the world position adds up the parents' (no rotation or scale).
public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Quaternion rotation;
    public Transform parent;
    internal List<Transform> children = new List<Transform>();

    public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

    /// <summary>
    /// worldPositionStays is ignored: the local position is always kept, whereas Unity with true
    /// changes it to keep the world position.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
    }

    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.timers.Add(new Timer { owner = this, method = methodName, rate = repeatRate, next = Engine.now + time });

    public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this && t.method != null);

    // As in Unity, the coroutine runs at once up to its first yield.
    public void StartCoroutine(IEnumerator routine)
    {
        var timer = new Timer { owner = this, routine = routine };
        Engine.timers.Add(timer);
        timer.Run();
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// An InvokeRepeating schedule or a running coroutine, timed in scaled game time.
class Timer
{
    public MonoBehaviour owner;
    public string method;
    public IEnumerator routine;
    public float rate;
    public double next;

    public void Run()
    {
        if (method != null)
        {
            Engine.Call(owner, method);
            next += rate;
        }
        else if (routine.MoveNext()) next = Engine.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        else Engine.timers.Remove(this);
    }
}

// The frame loop: Start, Update, invokes and coroutines, trigger contacts, then a pending scene load.
public static class Engine
{
    public const float FrameTime = 0.02f;
    public static string Scene { get; private set; }
    internal static double now;
    internal static string nextScene;
    internal static List<GameObject> scene = new List<GameObject>();
    internal static List<Timer> timers = new List<Timer>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    internal static void Remove(GameObject obj)
    {
        foreach (Transform child in obj.transform) Remove(child.gameObject);
        obj.transform.SetParent(null, false);
        obj.live = false;
        scene.Remove(obj);
        timers.RemoveAll(t => t.owner.gameObject == obj);
    }

    internal static void Wake(GameObject obj)
    {
        foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, "Awake");
    }

    internal static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
    }

    public static void Frame()
    {
        var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (var behaviour in behaviours.Where(b => b.gameObject.live)) Call(behaviour, "Update");
        foreach (var timer in timers.ToList())
            if (timers.Contains(timer) && timer.next <= now + 1e-6) timer.Run();
        Contacts();
        Input.EndFrame();
        if (nextScene != null) Load();
        now += FrameTime * Time.timeScale;
    }

    // OnTriggerEnter2D goes to both sides once, when two boxes start to overlap.
    static void Contacts()
    {
        // Any two overlapping boxes trigger here, with no Rigidbody2D or isTrigger needed as in
        // Unity; overlap is judged on centres and sizes alone.
        var colliders = scene.SelectMany(o => o.components.OfType<Collider2D>()).ToList();
        var overlapping = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                Vector3 p = a.transform.position, q = b.transform.position;
                if (Math.Abs(p.x - q.x) * 2 >= a.size.x + b.size.x || Math.Abs(p.y - q.y) * 2 >= a.size.y + b.size.y) continue;
                overlapping.Add((a, b));
                if (touching.Contains((a, b))) continue;
                Trigger(a, b);
                Trigger(b, a);
            }
        touching = overlapping;
    }

    static void Trigger(Collider2D self, Collider2D other)
    {
        if (!self.gameObject.live || !other.gameObject.live) return;
        foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            Call(behaviour, "OnTriggerEnter2D", other);
    }

    static void Load()
    {
        Scene = nextScene;
        nextScene = null;
        foreach (var obj in scene) obj.live = false;
        scene.Clear();
        timers.Clear();
        touching.Clear();
        SceneManager.scenes[Scene]();
        foreach (var obj in scene.ToList()) Wake(obj);
    }
}

public static class Time
{
    public static float timeScale = 1;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

// Keeps the Euler angles it was made from; nothing here rotates.
public struct Quaternion
{
    public Vector3 eulerAngles;
    public static Quaternion identity => default;
    public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class ColorUtility
{
    // Reads "#RRGGBBAA".
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = default;
        // Unlike Unity, shorter forms such as #RGB or #RRGGBB and colour names give false.
        if (htmlString.Length != 9 || htmlString[0] != '#' ||
            !uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out uint v)) return false;
        color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
        return true;
    }
}

public enum KeyCode { W, A, S, D, Space }

// A pressed key is down for one frame and held until released.
public static class Input
{
    static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);

    public static void Press(KeyCode key)
    {
        down.Add(key);
        held.Add(key);
    }

    public static void Release(KeyCode key)
    {
        up.Add(key);
        held.Remove(key);
    }

    internal static void EndFrame()
    {
        down.Clear();
        up.Clear();
    }
}

public static class Random
{
    static System.Random random = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    public static void InitState(int seed) => random = new System.Random(seed);
}

// Kept in PlayerPrefs.txt beside the program, one "key=value" a line.
public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    static Dictionary<string, string> values = File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
    public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    /// <summary>
    /// Every set writes the file at once; Unity keeps values in memory and writes them on Save or
    /// on quitting.
    /// </summary>
    public static void SetString(string key, string value)
    {
        values[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        values.Clear();
        Save();
    }

    static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
}

public class Sprite : Object { }
public class AudioClip : Object { }

public static class Resources
{
    // Sprites are the PNG files of src/Resources, copied beside the program.
    public static T Load<T>(string path) where T : Object =>
        File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new Sprite { name = path } as T : null;
}

public class Collider2D : Behaviour
{
    public Vector2 size;
}

public class Camera : Behaviour
{
    /// <summary>
    /// The first Camera in the scene is returned whatever its tag; Unity's Camera.main looks for
    /// the camera tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
}

public class AudioSource : Behaviour
{
    // No sound device here: the clip's name is printed.
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
