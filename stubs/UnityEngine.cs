// A plain stand-in for the Unity engine: what the game's scripts call, and a small player loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public record struct Vector2(float x, float y) {
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public record struct Vector3(float x, float y, float z) {
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
}

public record struct Color(float r, float g, float b, float a);
public struct Rect { }
public record struct Ray(Vector3 origin);
public struct RaycastHit { public Transform transform; }
public enum FilterMode { Point }
public class WaitForEndOfFrame { }
public record WaitForSeconds(float seconds);
public class AsyncOperation { public float progress; public bool isDone; internal string scene; }
public static class QualitySettings { public static int vSyncCount; }

public static class Mathf {
    public const float Infinity = float.PositiveInfinity;
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Input {
    public static Vector3 mousePosition;
    public static bool[] buttons = new bool[3];
    public static float scrollWheel;
    public static bool GetMouseButton(int button) => buttons[button];
    /// <summary>
    /// Every axis name gives the scroll value here; Unity reads the named axis from its input
    /// settings.
    /// </summary>
    public static float GetAxis(string axisName) => scrollWheel;
}

public class Object {
    public string name;

    /// <summary>
    /// Removal is immediate here, where Unity destroys at the end of the frame.
    /// </summary>
    public static void Destroy(Object obj) {
        if (obj is Component c) c.gameObject.components.Remove(c);
        else if (obj is GameObject g) { g.transform.SetParent(null); Leave(g); }
    }

    static void Leave(GameObject g) {
        PlayerLoop.objects.Remove(g);
        foreach (Transform child in g.transform) Leave(child.gameObject);
    }

    public static GameObject Instantiate(GameObject original, Transform parent) {
        var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
        foreach (var c in original.components.Where(c => c is not Transform)) copy.Add(c.Copy());
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.SetParent(parent);
        foreach (Transform child in original.transform) Instantiate(child.gameObject, copy.transform);
        return copy;
    }
}

public class GameObject : Object {
    public List<Component> components = new();
    public Transform transform;
    public bool activeSelf = true;

    public GameObject(string name, params Type[] components) {
        this.name = name;
        Add(new Transform());
        foreach (var type in components) Add((Component)Activator.CreateInstance(type));
        PlayerLoop.objects.Add(this);
    }

    internal Component Add(Component c) {
        c.gameObject = this;
        if (c is Transform t) { components.Remove(transform); transform = t; }
        components.Add(c);
        return c;
    }

    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Copy() => (Component)MemberwiseClone();
}

public class Transform : Component, IEnumerable {
    public Vector3 localPosition;
    Transform parent;
    List<Transform> children = new();
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.GetEnumerator();

    public Vector3 position {
        // Parent rotation and scale are ignored: world position is the sum of local positions.
        get => (parent?.position ?? default) + localPosition;
        set => localPosition = value - (parent?.position ?? default);
    }

    /// <summary>
    /// Unity's one-argument SetParent keeps the world position instead.
    /// </summary>
    public void SetParent(Transform p) { // keeps the local position
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }
}

public class RectTransform : Transform { public Vector2 sizeDelta; }
public class BoxCollider : Component { }
public class SpriteRenderer : Component { public Sprite sprite; public Color color; }
public class RuntimeAnimatorController : Object { public Dictionary<string, string> clips = new(); } // trigger: its clip's event

public class Animator : Component {
    public RuntimeAnimatorController runtimeAnimatorController;
    public Dictionary<string, bool> bools = new();
    public void SetBool(string name, bool value) => bools[name] = value;

    public void SetTrigger(string name) {
        if (runtimeAnimatorController?.clips.TryGetValue(name, out var method) == true) PlayerLoop.Step(new(gameObject, Clip(method)));
    }

    IEnumerator Clip(string method) { // ends next frame, in its event
        yield return null;
        foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList()) PlayerLoop.Send(b, method);
    }

    internal override Component Copy() => new Animator { runtimeAnimatorController = runtimeAnimatorController, bools = new(bools) };
}

public class Camera : Component { // orthographic, on a 1920 x 1080 screen
    public float orthographicSize = 5;
    public Ray ScreenPointToRay(Vector3 p) => new(transform.position + new Vector3(p.x - 960, p.y - 540, 0) / (540 / orthographicSize));

    public Vector3 WorldToScreenPoint(Vector3 p) {
        var v = (p - transform.position) / (orthographicSize / 540);
        return new(v.x + 960, v.y + 540, 0);
    }
}

public static class Physics {
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
        // The first active collider object within half a unit of the ray's origin in x and y
        // counts as hit; collider size, depth and maxDistance are ignored, unlike Unity.
        var hit = PlayerLoop.objects.FirstOrDefault(g => g.activeSelf && g.GetComponent<BoxCollider>() != null
            && (g.transform.position - ray.origin) is var d && Math.Abs(d.x) <= .5f && Math.Abs(d.y) <= .5f);
        hitInfo = new() { transform = hit?.transform };
        return hit != null;
    }
}

public class Texture2D : Object {
    public int width, height;
    public FilterMode filterMode;
    Color[,] pixels;
    public Texture2D(int width, int height) => (this.width, this.height, pixels) = (width, height, new Color[width, height]);
    public Color GetPixel(int x, int y) => pixels[x, y];
    public void SetPixel(int x, int y, Color color) => pixels[x, y] = color;
    public void Apply() { }
}

public class Sprite : Object {
    public Texture2D texture;
    public Rect rect;
    public Vector2 pivot;
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect, pivot = pivot };
}

public class MonoBehaviour : Component {
    internal bool started;
    public static void print(object message) => Console.WriteLine(message);
    public void StartCoroutine(IEnumerator routine) => PlayerLoop.Step(new(gameObject, routine));
}

public static class PlayerLoop {
    internal record Coroutine(GameObject owner, IEnumerator routine) { public float wait; }

    public static List<GameObject> objects = new();
    static List<Coroutine> coroutines = new();
    internal static AsyncOperation loading;

    /// <summary>
    /// Only each object's own flag is checked, so an inactive parent does not stop its children's
    /// behaviours as it would in Unity.
    /// </summary>
    static List<MonoBehaviour> Behaviours() => objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    internal static void Send(MonoBehaviour b, string method) {
        try { b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null); }
        catch (TargetInvocationException e) { Log(e.InnerException); }
    }

    static void Log(Exception e) => Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");

    internal static void Step(Coroutine c) {
        try { if (!c.routine.MoveNext()) return; } catch (Exception e) { Log(e); return; }
        // Seconds are waited as 60 frames each rather than by game time.
        c.wait = c.routine.Current is WaitForSeconds w ? w.seconds * 60 : 0; // in frames
        coroutines.Add(c);
    }

    static void Frame() {
        var due = coroutines.ToList();
        if (loading?.progress < .9f) loading.progress += .3f;
        else if (loading != null) {
            objects.Clear();
            SceneManagement.SceneManager.scenes[loading.scene]();
            foreach (var b in Behaviours()) Send(b, "Awake");
            (loading.isDone, loading) = (true, null);
        }
        var behaviours = Behaviours();
        foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
        foreach (var b in behaviours) Send(b, "Update");
        foreach (var c in due) {
            if (!objects.Contains(c.owner)) coroutines.Remove(c);
            else if (--c.wait < .5f) { coroutines.Remove(c); Step(c); }
        }
        (Input.buttons, Input.scrollWheel) = (new bool[3], 0); // the host's input lasts a frame
    }

    public static void Run() { // until nothing waits, or for ten seconds of play
        int frames = 0;
        do Frame(); while (++frames < 600 && (coroutines.Count > 0 || loading != null || Behaviours().Any(b => !b.started)));
    }
}
