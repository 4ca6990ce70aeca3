// Stand-in for the part of Unity (UnityEngine) that the menu calls, run by the start and the tests through Engine.Frame.
// Positions are kept as set; Android calls are written to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;

    public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
    {
        foreach (GameObject gameObject in GameObject.all)
        {
            T component = gameObject.GetComponent<T>();
            if (component != null && (includeInactive || gameObject.activeInHierarchy))
            {
                return component;
            }
        }
        return null;
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : Object
    {
        return gameObject.GetComponent<T>();
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
        List<T> found = new List<T>();
        if (includeInactive || gameObject.activeInHierarchy)
        {
            found.AddRange(gameObject.components.OfType<T>());
            for (int i = 0; i < transform.childCount; i++)
            {
                found.AddRange(transform.GetChild(i).GetComponentsInChildren<T>(includeInactive));
            }
        }
        return found.ToArray();
    }
}

public class MonoBehaviour : Component
{
    internal static List<Routine> routines = new List<Routine>();
    internal bool awoken;

    /// <summary>
    /// Returns nothing, unlike Unity, which returns a Coroutine. The first step runs at once in
    /// both.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        Routine running = new Routine { owner = this, routine = routine };
        routines.Add(running);
        running.Step();
    }

    public void StopAllCoroutines() { routines.RemoveAll(running => running.owner == this); }

    // As in Unity, a message declared private in a base class is called too.
    internal void Send(string message)
    {
        for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }
}

class Routine
{
    public MonoBehaviour owner;
    public IEnumerator routine;
    public float resume;

    public void Step()
    {
        if (!routine.MoveNext())
        {
            MonoBehaviour.routines.Remove(this);
        }
        // Only WaitForSeconds delays here. Any other yielded value, a nested coroutine included,
        // resumes next frame, unlike Unity, which waits for the nested one.
        resume = Time.time + (routine.Current is WaitForSeconds ? ((WaitForSeconds)routine.Current).seconds : 0f);
    }
}

// Unity's player loop over the scripts on active objects; Reset unloads the scene.
public static class Engine
{
    public static void Frame()
    {
        List<MonoBehaviour> behaviours = Behaviours();
        List<MonoBehaviour> woken = behaviours.FindAll(behaviour => !behaviour.awoken);
        List<Routine> waiting = MonoBehaviour.routines.FindAll(routine => routine.resume <= Time.time);
        foreach (MonoBehaviour behaviour in woken)
        {
            behaviour.awoken = true;
            behaviour.Send("Awake");
            behaviour.Send("OnEnable");
        }
        woken.ForEach(behaviour => behaviour.Send("Start"));
        behaviours.ForEach(behaviour => behaviour.Send("Update"));
        foreach (Routine routine in waiting.FindAll(routine => MonoBehaviour.routines.Contains(routine)))
        {
            routine.Step();
        }
        // Time advances a fixed 1/60 s per frame and ignores timeScale, unlike Unity's Time.time,
        // which follows real frame time scaled by timeScale.
        Time.time += Time.deltaTime;
    }

    public static void Reset()
    {
        foreach (MonoBehaviour behaviour in Behaviours().FindAll(behaviour => behaviour.awoken))
        {
            behaviour.Send("OnDisable");
        }
        GameObject.all.Clear();
        MonoBehaviour.routines.Clear();
        PlayerPrefs.values.Clear();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Social.Active = new SocialPlatform();
    }

    static List<MonoBehaviour> Behaviours()
    {
        List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        foreach (GameObject root in GameObject.all.FindAll(gameObject => gameObject.transform.parent == null))
        {
            behaviours.AddRange(root.transform.GetComponentsInChildren<MonoBehaviour>(false));
        }
        return behaviours;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    /// <summary>
    /// Only sets the flag, unlike Unity, which sends OnEnable or OnDisable at once. Here a first
    /// activation is woken at the next Engine.Frame, and later changes send nothing.
    /// </summary>
    public void SetActive(bool value) { activeSelf = value; }

    /// <summary>
    /// Matches the name only, unlike Unity, which also accepts a slash-separated path.
    /// </summary>
    public static GameObject Find(string name) { return all.Find(gameObject => gameObject.name == name && gameObject.activeInHierarchy); }

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake waits for the next Engine.Frame, unlike Unity, which sends it during AddComponent
        // on an active object.
        T component = new T { gameObject = this, name = name };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Object
    {
        return components.OfType<T>().FirstOrDefault();
    }
}

public class Transform : Component
{
    /// <summary>
    /// Kept as set and not moved with the parent, unlike Unity's world position.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    Transform parentTransform;
    List<Transform> children = new List<Transform>();

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            // Null throws here, and the old parent keeps the child in its list, unlike Unity,
            // where null makes a root.
            parentTransform = value;
            value.children.Add(this);
        }
    }

    public int childCount { get { return children.Count; } }

    public Transform GetChild(int index) { return children[index]; }

    public Transform Find(string path)
    {
        Transform found = this;
        foreach (string name in path.Split('/'))
        {
            found = found == null ? null : found.children.Find(child => child.name == name);
        }
        return found;
    }

    public void SetSiblingIndex(int index)
    {
        parentTransform.children.Remove(this);
        parentTransform.children.Insert(index, this);
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

    // The direction turns along the arc from a to b and the length goes linearly.
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        Numerics.Vector3 from = new Numerics.Vector3(a.x, a.y, a.z), to = new Numerics.Vector3(b.x, b.y, b.z);
        Numerics.Vector3 axis = Numerics.Vector3.Cross(from, to), result = Numerics.Vector3.Lerp(from, to, t);
        if (axis.Length() > 1e-6f)
        {
            Numerics.Quaternion turn = Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis), MathF.Atan2(axis.Length(), Numerics.Vector3.Dot(from, to)) * t);
            result = Numerics.Vector3.Transform(from, turn) / from.Length() * (from.Length() + (to.Length() - from.Length()) * t);
        }
        return new Vector3(result.X, result.Y, result.Z);
    }

    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
}

public struct Quaternion
{
    Numerics.Quaternion value;

    Quaternion(Numerics.Quaternion value) { this.value = value; }

    // Degrees; as in Unity the turn is around z, then x, then y.
    public static Quaternion Euler(Vector3 angles)
    {
        float radians = MathF.PI / 180f;
        return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(angles.y * radians, angles.x * radians, angles.z * radians));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return new Quaternion(Numerics.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0f, 1f))); }
}

public static class Time
{
    public static float timeScale = 1f, deltaTime = 1f / 60f, time;
}

public enum RuntimePlatform { LinuxPlayer, Android }

public static class Application
{
    public static RuntimePlatform platform;
    public static int targetFrameRate;
    public static event Action quitting;

    /// <summary>
    /// Only raises quitting. Unity's Quit also stops the player.
    /// </summary>
    public static void Quit() { quitting?.Invoke(); }
}

// Kept as key=value lines in PlayerPrefs.txt beside the program, written by Save.
public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    internal static Dictionary<string, int> values = new Dictionary<string, int>();

    static PlayerPrefs()
    {
        foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
        {
            values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
        }
    }

    public static int GetInt(string key, int defaultValue = 0) { return values.ContainsKey(key) ? values[key] : defaultValue; }

    public static void SetInt(string key, int value) { values[key] = value; }

    public static void Save() { File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value)); }
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

public enum KeyCode { Escape }

public static class Input
{
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) { return held.Contains(key); }
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class CanvasGroup : Component
{
    public float alpha = 1f;
}

public class AudioSource : Component
{
}

public class LocalUser
{
    public bool authenticated;
    Action<bool> callback;

    public void Authenticate(Action<bool> callback) { this.callback = callback; }

    public void Answer(bool success)
    {
        authenticated = success;
        callback(success);
    }
}

public class SocialPlatform
{
    public LocalUser localUser = new LocalUser();
}

public static class Social
{
    public static SocialPlatform Active = new SocialPlatform();

    public static LocalUser localUser { get { return Active.localUser; } }

    public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard shown"); }
}

public delegate void AndroidJavaRunnable();

// Each call is written to the console and runs the runnables it is handed; an object it returns is named after it.
public class AndroidJavaObject
{
    string name;

    public AndroidJavaObject(string className, params object[] args) { name = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")"; }

    public void Call(string method, params object[] args) { Call<object>(method, args); }

    public T Call<T>(string method, params object[] args)
    {
        string call = method + "(" + string.Join(", ", args) + ")";
        Debug.Log("Android: " + name + "." + call);
        foreach (object arg in args)
        {
            (arg as AndroidJavaRunnable)?.Invoke();
        }
        return GetStatic<T>(call);
    }

    public void CallStatic(string method, params object[] args) { Call<object>(method, args); }

    public T CallStatic<T>(string method, params object[] args) { return Call<T>(method, args); }

    public T GetStatic<T>(string field)
    {
        object value = typeof(T) == typeof(string) ? field : typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(name + "." + field) : default(T);
        return (T)value;
    }

    public override string ToString() { return name; }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className)
    {
    }
}
