// Plain stand-in for the Unity engine (it is not rebuilt here): the API the game scripts call,
// with just enough behaviour to run them: a scene of objects, the messages sent each frame,
// transforms, simple physics, input, audio as printed lines and a text-only GUI.
// Engine is the host's side: it registers the levels, runs frames and sees the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
  public enum KeyCode { W, S, A, D, Escape }
  public enum ForceMode { Force, Impulse }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public class RequireComponent : Attribute {
    public Type Type;
    public RequireComponent(Type type) { Type = type; }
  }

  public class Object {
    internal bool destroyed;
    public virtual string name { get; set; }

    // A destroyed object equals null, as in the engine.
    static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override string ToString() => name;

    public static Object Instantiate(Object original) {
      // Only a GameObject can be copied here; Unity also accepts a component and clones its
      // object. Fields are copied shallowly, so references keep pointing at the original's objects
      // rather than being remapped into the copy.
      GameObject copy = Copy((GameObject)original, null);
      copy.name += "(Clone)";
      return copy;
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      GameObject copy = (GameObject)Instantiate(original);
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      return copy;
    }

    static GameObject Copy(GameObject source, Transform parent) {
      GameObject copy = new GameObject(source.name) { layer = source.layer, active = source.active };
      copy.transform.parent = parent;
      copy.transform.localPosition = source.transform.localPosition;
      copy.transform.localRotation = source.transform.localRotation;
      foreach (Component c in source.components.Where(c => !(c is Transform))) {
        // The clone keeps the awoken and started flags, and Awake runs at the next Frame; Unity
        // calls Awake during Instantiate itself.
        Component clone = (Component)c.MemberwiseClone();
        clone.gameObject = copy;
        copy.components.Add(clone);
      }
      foreach (Transform child in source.transform) {
        Copy(child.gameObject, copy.transform);
      }
      return copy;
    }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float delay) { Engine.doomed.Add((Time.time + delay, obj)); }
    /// <summary>
    /// Casting to GameObject throws for a component, which Unity accepts.
    /// </summary>
    public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).kept = true; }
  }

  public class GameObject : Object {
    public int layer;
    internal bool active = true, kept;
    internal readonly List<Component> components = new List<Component>();
    public Transform transform;

    public GameObject(string name) {
      this.name = name;
      transform = AddComponent<Transform>();
      Engine.joining.Add(this);
    }

    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) { active = value; }
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Collider collider => GetComponent<Collider>();
    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    // Adds the components that the type requires first, as the engine does.
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
        if (!components.Any(r.Type.IsInstanceOfType)) {
          AddComponent(r.Type);
        }
      }
      Component c = (Component)Activator.CreateInstance(type);
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    // Finds active objects only, as the engine does.
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// With no receiver, nothing happens; Unity's default logs an error.
    /// </summary>
    public void SendMessage(string message) { Engine.SendAll(this, message); }
  }

  public class Component : Object {
    public GameObject gameObject;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public Transform transform => gameObject.transform;
    public Rigidbody rigidbody => gameObject.rigidbody;
    public Collider collider => gameObject.collider;
    public AudioSource audio => GetComponent<AudioSource>();
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool awoken, started;
  }

  public class Transform : Component, IEnumerable {
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    Transform parentTransform;
    readonly List<Transform> children = new List<Transform>();

    // Keeps the local position and rotation.
    public Transform parent {
      get => parentTransform;
      set {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
      }
    }

    public Vector3 position {
      get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
      set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation {
      get => parent == null ? localRotation : parent.rotation * localRotation;
      set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * Vector3.forward;
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    // A child by name or by path ("Ship/Stumpy"), active or not.
    public Transform Find(string path) => path.Split('/').Aggregate(this, (t, name) => t?.children.FirstOrDefault(c => c.name == name));
    public void Rotate(Vector3 axis, float degrees) { localRotation = localRotation * Quaternion.AngleAxis(degrees, axis); }
    public void RotateAroundLocal(Vector3 axis, float radians) { Rotate(axis, radians * Mathf.Rad2Deg); }
  }

  public class Rigidbody : Component {
    public bool useGravity = true;
    public Vector3 velocity;
    public float drag;

    // Mass is 1: an impulse is a change of velocity.
    public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
    public void AddForce(Vector3 force, ForceMode mode) {
      velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
    }
    public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
    // World velocity at a local point; with no spin here, every point moves as the body does.
    public Vector3 GetRelativePointVelocity(Vector3 relativePoint) => velocity;
  }

  public class Collider : Component {
    public bool enabled = true, isTrigger;
  }

  public class SphereCollider : Collider {
    public float radius = 0.5f;
  }

  public class Camera : Behaviour {
    const float FieldOfView = 60;
    /// <summary>
    /// This takes the first active camera; Unity's Camera.main looks for the camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main =>
      Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    public Ray ScreenPointToRay(Vector3 point) {
      float depth = Screen.height / 2 / (float)Math.Tan(FieldOfView / 2 * Mathf.Deg2Rad);
      Vector3 local = new Vector3(point.x - Screen.width / 2, point.y - Screen.height / 2, depth);
      return new Ray(transform.position, transform.rotation * local);
    }
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
  }

  public struct RaycastHit {
    public Transform transform;
  }

  public static class Physics {
    static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    static List<SphereCollider> Colliders() => Engine.objects.Where(g => g.activeInHierarchy)
      .Select(g => g.GetComponent<SphereCollider>()).Where(c => c != null && c.enabled).ToList();

    public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
      hit = new RaycastHit();
      // Only the ray's nearest approach to each sphere's centre is tested, and only
      // SphereColliders are considered; Unity tests the surfaces of every collider type.
      foreach (SphereCollider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
        Vector3 toCentre = c.transform.position - ray.origin;
        float along = Vector3.Dot(toCentre, ray.direction);
        if (along > 0 && along < distance && (toCentre - ray.direction * along).magnitude <= c.radius) {
          distance = along;
          hit.transform = c.transform;
        }
      }
      return hit.transform != null;
    }

    // Moves the bodies, then tells both sides of each new overlap where either is a trigger.
    internal static void Step() {
      // Gravity is never applied, even though useGravity defaults to true, and overlapping solid
      // bodies are not pushed apart. Trigger messages are sent without needing a Rigidbody, and
      // OnTriggerStay and OnTriggerExit are never sent.
      foreach (Rigidbody body in Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.rigidbody).Where(b => b != null)) {
        body.velocity *= Math.Max(0, 1 - body.drag * Time.deltaTime);
        body.transform.position += body.velocity * Time.deltaTime;
      }
      List<SphereCollider> all = Colliders();
      var now = new HashSet<(Collider, Collider)>();
      for (int i = 0; i < all.Count; i++) {
        for (int j = i + 1; j < all.Count; j++) {
          SphereCollider a = all[i], b = all[j];
          if ((a.isTrigger || b.isTrigger) && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius) {
            now.Add((a, b));
            if (!contacts.Contains((a, b))) {
              Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
              Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
            }
          }
        }
      }
      contacts = now;
    }
  }

  public class AudioClip : Object {
    public float length;
  }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    /// <summary>
    /// loop is ignored, so isPlaying turns false once the clip's length has passed.
    /// </summary>
    public bool loop;
    float end = -1;
    public bool isPlaying => Time.time < end;

    public void Play() {
      end = Time.time + clip.length;
      Debug.Log(gameObject.name + " plays " + clip.name);
    }
  }

  public static class Time {
    internal static float levelLoaded;
    public static float time { get; internal set; }
    /// <summary>
    /// Every frame counts as exactly 0.02 seconds; Unity's deltaTime varies from frame to frame.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float timeSinceLevelLoad => time - levelLoaded;
  }

  public static class Input {
    // Held key names (as KeyCode) and buttons ("Fire1"), set by the host.
    public static readonly HashSet<string> held = new HashSet<string>();
    internal static HashSet<string> before = new HashSet<string>();
    public static bool clicked;
    public static Vector3 mousePosition;

    public static bool GetKeyDown(KeyCode key) => held.Contains(key.ToString()) && !before.Contains(key.ToString());
    public static bool GetKeyUp(KeyCode key) => !held.Contains(key.ToString()) && before.Contains(key.ToString());
    /// <summary>
    /// Gives 1 while held and 0 otherwise, never negative and without smoothing, unlike Unity's
    /// configured axes.
    /// </summary>
    public static float GetAxis(string name) => held.Contains(name) ? 1 : 0;
    /// <summary>
    /// The button number is ignored.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => clicked;
  }

  public static class Screen {
    public static int width => 800;
    public static int height => 600;
  }

  public class GUISkin {}
  public class GUIStyle {}

  public static class GUI {
    public static GUISkin skin;
    // The text screen drawn this frame, and what the host presses (a label) or types in it.
    public static readonly StringBuilder text = new StringBuilder();
    public static string pressed, typed;

    public delegate void WindowFunction(int id);
    /// <summary>
    /// The window function runs at once and the rect comes back unchanged.
    /// </summary>
    public static Rect Window(int id, Rect rect, WindowFunction func, string title) {
      text.AppendLine("== " + title + " ==");
      func(id);
      return rect;
    }
  }

  public static class GUILayout {
    static int horizontal;

    static void Put(string item) { GUI.text.Append(item).Append(horizontal > 0 ? "   " : "\n"); }
    public static void BeginHorizontal() { horizontal++; }
    public static void EndHorizontal() { horizontal--; GUI.text.AppendLine(); }
    public static void BeginVertical() {}
    public static void EndVertical() {}
    public static void Label(string text) { Put(text); }
    public static void Label(string text, GUIStyle style) { Put(text); }

    public static bool Button(string text) {
      Put("[" + text + "]");
      // Reports pressed when the host's label equals this button's text, not on a click.
      return GUI.pressed == text;
    }

    public static string TextField(string text, int maxLength) {
      if (GUI.typed != null) {
        text = GUI.typed.Length > maxLength ? GUI.typed.Substring(0, maxLength) : GUI.typed;
      }
      Put("<" + text + ">");
      return text;
    }

    /// <summary>
    /// columns is ignored; the items are printed on one line.
    /// </summary>
    public static int SelectionGrid(int selected, string[] texts, int columns) {
      int pressed = Array.IndexOf(texts, GUI.pressed);
      if (pressed >= 0) {
        selected = pressed;
      }
      Put(string.Join(" ", texts.Select((t, i) => i == selected ? "[*" + t + "*]" : "[" + t + "]")));
      return selected;
    }
  }

  // Kept in a small text file in the working folder, one key=value a line.
  public static class PlayerPrefs {
    const string FileName = "PlayerPrefs.txt";

    static Dictionary<string, string> Read() => !File.Exists(FileName) ? new Dictionary<string, string>() :
      File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

    static void Write(string key, string value) {
      Dictionary<string, string> prefs = Read();
      prefs[key] = value;
      File.WriteAllLines(FileName, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void SetString(string key, string value) { Write(key, value); }
    public static void SetInt(string key, int value) { Write(key, value.ToString()); }
    public static bool HasKey(string key) => Read().ContainsKey(key);
    public static string GetString(string key) => Read()[key];
    public static int GetInt(string key) => int.Parse(Read()[key]);
  }

  public static class Application {
    public static void Quit() { Engine.Quit = true; }
    /// <summary>
    /// An unknown name gives -1, which loads nothing and logs nothing; Unity reports the error.
    /// </summary>
    public static void LoadLevel(string name) { Engine.pendingLevel = Engine.levels.FindIndex(l => l.name == name); }
  }

  public static class Debug {
    public static void Log(object message) {
      Console.WriteLine(FormattableString.Invariant($"{Time.time,7:0.00}  {message}"));
    }
  }

  public static class Engine {
    internal static List<(string name, Action build)> levels = new List<(string, Action)>();
    internal static readonly List<GameObject> objects = new List<GameObject>(), joining = new List<GameObject>();
    internal static readonly List<(float time, Object target)> doomed = new List<(float, Object)>();
    internal static int pendingLevel = -1;
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    public static bool Quit;

    // Live objects of the scene, made this frame or before; templates stay outside it.
    public static IEnumerable<GameObject> Objects => objects.Concat(joining);

    public static GameObject Template(GameObject root) {
      objects.Remove(root);
      joining.Remove(root);
      foreach (Transform child in root.transform) {
        Template(child.gameObject);
      }
      return root;
    }

    // Registers the levels (index 0 first) on an empty scene and loads level 0.
    public static void Start(params (string name, Action build)[] levelList) {
      foreach (GameObject g in Objects.ToList()) {
        Kill(g);
      }
      levels = levelList.ToList();
      doomed.Clear();
      Time.time = 0;
      Quit = false;
      Input.held.Clear();
      Load(0);
    }

    public static void Load(int index) {
      foreach (GameObject g in Objects.Where(g => g.transform.parent == null && !g.kept).ToList()) {
        Kill(g);
      }
      levels[index].build();
      Time.levelLoaded = Time.time;
      Debug.Log("Level " + levels[index].name + " loaded");
      foreach (GameObject g in Objects.ToList()) {
        SendAll(g, "OnLevelWasLoaded", index);
      }
    }

    public static void Frame() {
      Time.time += Time.deltaTime;
      objects.AddRange(joining);
      joining.Clear();
      foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken)) {
        b.awoken = true;
        Send(b, "Awake");
      }
      foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started)) {
        b.started = true;
        Send(b, "Start");
      }
      Each("Update");
      Each("LateUpdate");
      Physics.Step();
      GUI.text.Clear();
      Each("OnGUI");
      foreach (var d in doomed.Where(d => d.time <= Time.time).ToList()) {
        doomed.Remove(d);
        Kill(d.target);
      }
      if (pendingLevel >= 0) {
        int index = pendingLevel;
        pendingLevel = -1;
        Load(index);
      }
      Input.before = new HashSet<string>(Input.held);
      Input.clicked = false;
      GUI.pressed = GUI.typed = null;
    }

    static List<MonoBehaviour> Behaviours() =>
      objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    static void Each(string message) {
      foreach (MonoBehaviour b in Behaviours()) {
        if (b.enabled && b.started && !b.destroyed) {
          Send(b, message);
        }
      }
    }

    internal static void SendAll(GameObject g, string message, params object[] args) {
      foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
        Send(b, message, args);
      }
    }

    // Calls the method of that name, public or not; an exception is printed and the frame goes on.
    internal static void Send(MonoBehaviour b, string message, params object[] args) {
      if (!methods.TryGetValue((b.GetType(), message), out MethodInfo method)) {
        method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        methods[(b.GetType(), message)] = method;
      }
      if (method == null || method.GetParameters().Length != args.Length) {
        return;
      }
      try {
        method.Invoke(b, args);
      } catch (TargetInvocationException e) {
        Debug.Log(e.InnerException);
      }
    }

    static void Kill(Object target) {
      if (target is Component c) {
        c.destroyed = true;
        c.gameObject.components.Remove(c);
      } else if (target is GameObject g && !g.destroyed) {
        foreach (Transform child in g.transform) {
          Kill(child.gameObject);
        }
        g.transform.parent = null;
        g.destroyed = true;
        g.components.ForEach(x => x.destroyed = true);
        objects.Remove(g);
        joining.Remove(g);
      }
    }
  }
}
