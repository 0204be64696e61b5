// A plain stand-in for the Unity engine, which no registry serves: objects, components, scripts,
// coroutines and values, with only the members that the game, its start and its tests call.
// Engine is the host's side: it runs frames and loads the scene again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class Object
{
    public virtual string name { get; set; }

    public static T Instantiate<T>(T original, Transform parent = null) where T : Object => Engine.Copy(original, parent);

    // The object goes at the end of the frame.
    public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool destroyed;
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Only the flag changes in this stub. Unity sends OnEnable or OnDisable at once, and Awake on
    /// first activation; here Awake waits for the next Engine.Frame and the other two are never
    /// sent.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    /// <summary>
    /// Unity calls Awake on an added script before AddComponent returns when its object is active.
    /// This stub leaves Awake and Start to the next Engine.Frame.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        // As Unity's serializer leaves them, serialized arrays and events start empty.
        foreach (FieldInfo field in Engine.Fields(component))
            if (field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
            {
                if (field.FieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsSubclassOf(typeof(UnityEventBase)))
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T GetComponentInParent<T>()
    {
        for (Transform t = transform; t != null; t = t.parent)
            if (t.GetComponent<T>() != null)
                return t.GetComponent<T>();
        return default;
    }

    /// <summary>
    /// This stub includes components on inactive children, which Unity's overload without
    /// includeInactive leaves out.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    /// <summary>
    /// Only a plain name is matched here, while Unity also reads a name containing '/' as a path
    /// through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    internal virtual Component Copy() => (Component)MemberwiseClone();
}

/// <summary>
/// Position and scale only; there is no rotation.
/// </summary>
public class Transform : Component
{
    internal List<Transform> children = new List<Transform>();
    Transform parentTransform;
    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Transform parent { get => parentTransform; set => SetParent(value); }
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.TransformPoint(localPosition);
        set
        {
            Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
            Vector3 offset = parent == null ? value : value - parent.position;
            localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }
    }

    public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        Vector3 world = position;
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays)
            position = world;
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    /// <summary>
    /// This stub returns nothing and starts the routine even on an inactive object. Unity returns a
    /// Coroutine and refuses to start one on an inactive object.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    internal override Component Copy()
    {
        MonoBehaviour copy = (MonoBehaviour)base.Copy();
        copy.awoken = copy.started = false;
        return copy;
    }
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class WaitForEndOfFrame { }

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Mathf
{
    /// <summary>
    /// Math.Clamp throws when min is greater than max, whereas Unity's Mathf.Clamp returns a value.
    /// </summary>
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1, 1);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    /// <summary>
    /// In Unity, Equals compares the components exactly and only == is approximate. Here Equals
    /// uses the same tolerance as ==, and every vector hashes to 0.
    /// </summary>
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => 0;

    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float distance = Distance(current, target);
        return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
    }
}

/// <summary>
/// The host's side of the engine: frames, and loading the scene again.
/// </summary>
public static class Engine
{
    class Routine
    {
        public MonoBehaviour owner;
        public Stack<IEnumerator> stack = new Stack<IEnumerator>();
        public int frame;
        public float until;
        public bool endOfFrame;
    }

    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<GameObject> destroyed = new List<GameObject>();
    internal static List<Func<bool>> tweens = new List<Func<bool>>();
    internal static bool loadScene;
    static List<Routine> routines = new List<Routine>();
    static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    static int frame;
    public const float deltaTime = 0.02f;
    /// <summary>
    /// Builds the scene; SceneManager.LoadScene calls it after clearing the old one.
    /// </summary>
    public static Action sceneLoader;

    public static void Frame()
    {
        frame++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        List<MonoBehaviour> behaviours = FindBehaviours();
        foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy))
        {
            b.awoken = true;
            Send(b, "Awake");
        }
        foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && !b.started && b.gameObject.activeInHierarchy))
        {
            b.started = true;
            Send(b, "Start");
        }
        foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            Send(b, "Update");
        RunRoutines(false);
        tweens.RemoveAll(tween => !tween());
        Physics.Step();
        foreach (GameObject obj in destroyed)
            Remove(obj);
        destroyed.Clear();
        RunRoutines(true);
        if (loadScene)
        {
            Clear();
            sceneLoader();
        }
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / deltaTime); i++)
            Frame();
    }

    public static void Clear()
    {
        objects.Clear();
        destroyed.Clear();
        tweens.Clear();
        routines.Clear();
        loadScene = false;
    }

    static List<MonoBehaviour> FindBehaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    /// <summary>
    /// Calls a script's method by name, private or public, as Unity does.
    /// </summary>
    internal static void Send(MonoBehaviour target, string message, params object[] args)
    {
        (Type, string) key = (target.GetType(), message);
        if (!messages.TryGetValue(key, out MethodInfo method))
            messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal static IEnumerable<FieldInfo> Fields(Component component)
    {
        for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                yield return field;
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Routine r = new Routine { owner = owner };
        r.stack.Push(routine);
        routines.Add(r);
        Step(r);
    }

    static void Step(Routine r)
    {
        while (r.stack.Count > 0)
        {
            IEnumerator top = r.stack.Peek();
            if (!top.MoveNext())
                r.stack.Pop();
            else if (top.Current is IEnumerator inner)
                r.stack.Push(inner);
            else
            {
                r.frame = frame;
                r.until = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                r.endOfFrame = top.Current is WaitForEndOfFrame;
                return;
            }
        }
        routines.Remove(r);
    }

    /// <summary>
    /// null and WaitForSeconds resume in a later frame, WaitForEndOfFrame at the end of this one.
    /// </summary>
    static void RunRoutines(bool endOfFrame)
    {
        foreach (Routine r in routines.ToList())
        {
            if (!r.owner.gameObject.activeInHierarchy)
                routines.Remove(r);
            else if (r.endOfFrame == endOfFrame && (endOfFrame || (r.frame < frame && Time.time >= r.until)))
                Step(r);
        }
    }

    static void Remove(GameObject obj)
    {
        obj.destroyed = true;
        objects.Remove(obj);
        foreach (Transform child in obj.transform.children)
            Remove(child.gameObject);
    }

    /// <summary>
    /// Copies the whole tree with its components; a field that points into the tree points at
    /// the copy.
    /// </summary>
    internal static T Copy<T>(T original, Transform parent) where T : Object
    {
        GameObject root = original as GameObject ?? (original as Component).gameObject;
        Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject copy = CopyTree(root, parent, map);
        if (parent == null)
            copy.transform.localPosition = root.transform.position;
        foreach (Component component in map.Values.OfType<Component>())
            foreach (FieldInfo field in Fields(component))
                field.SetValue(component, Remap(field.GetValue(component), map));
        return (T)map[original];
    }

    static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag };
        copy.SetActive(original.activeSelf);
        copy.transform.SetParent(parent, false);
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localScale = original.transform.localScale;
        map[original] = copy;
        map[original.transform] = copy.transform;
        foreach (Component component in original.components.Skip(1))
        {
            Component c = component.Copy();
            c.gameObject = copy;
            copy.components.Add(c);
            map[component] = c;
        }
        foreach (Transform child in original.transform.children)
            CopyTree(child.gameObject, copy.transform, map);
        return copy;
    }

    static object Remap(object value, Dictionary<object, object> map)
    {
        if (value != null && map.TryGetValue(value, out object copy))
            return copy;
        if (value is UnityEventBase unityEvent)
            return unityEvent.Copy(v => Remap(v, map));
        if (value is Array array)
        {
            Array newArray = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++)
                newArray.SetValue(Remap(array.GetValue(i), map), i);
            return newArray;
        }
        return value;
    }
}
