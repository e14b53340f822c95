// Stand-in for the Unity engine (not rebuilt): objects, GameObjects and their components, the transform
// tree (world position = parent position + localPosition), behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Object {
    static int count;
    readonly int id = ++count;
    string objectName = "";
    internal bool destroyed;

    public virtual string name { get => objectName; set => objectName = value; }
    public int GetInstanceID() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // A destroyed object equals null.
    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Only a prefab template from Resources.Load can be instantiated: its builder makes a fresh one.
    public static Object Instantiate(Object original) {
      var t = original as GameObject;
      // Unity's Instantiate copies any object, including scene objects and components. This stub
      // throws NotSupportedException unless the object is a GameObject template that has a
      // builder, and it runs that builder rather than copying the original's current state.
      if (t == null || t.build == null) throw new NotSupportedException("Only a registered prefab can be instantiated: " + original);
      var g = Engine.Spawn(t.build);
      g.name = t.name + "(Clone)";
      return g;
    }

    public static void Destroy(Object o) {
      if (o is GameObject g && !g.destroyed) Engine.Kill(g);
      else if (o is Component c && !c.destroyed) Engine.Drop(c);
    }
  }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

  public class GameObject : Object {
    internal List<Component> comps = new List<Component>();
    internal Func<GameObject> build;
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name = "New Game Object") : this(name, null) {
      Engine.all.Add(this);
    }

    // A prefab template: not in the scene.
    internal GameObject(string name, Func<GameObject> build) {
      this.name = name;
      this.build = build;
      transform = new Transform { go = this };
      comps.Add(transform);
    }

    public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (activeSelf != value) Engine.Change(this, () => activeSelf = value);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Adds the [RequireComponent] types first; Awake runs now on an active object (later inside Engine.Spawn).
    public Component AddComponent(Type type) {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(r.type) == null) AddComponent(r.type);
      var c = (Component)Activator.CreateInstance(type, true);
      c.go = this;
      comps.Add(c);
      if (c is MonoBehaviour b) {
        if (Engine.held != null) {
          b.held = true;
          Engine.held.Add(b);
        }
        else if (activeInHierarchy) Engine.Wake(b);
      }
      return c;
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

    public T GetComponentInParent<T>() {
      for (var t = transform; t != null; t = t.parent)
        foreach (var c in t.gameObject.comps.OfType<T>()) return c;
      return default(T);
    }

    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
      var list = new List<T>();
      Collect(transform, list, includeInactive);
      return list.ToArray();
    }

    static void Collect<T>(Transform t, List<T> list, bool includeInactive) {
      if (!includeInactive && !t.gameObject.activeInHierarchy) return;
      list.AddRange(t.gameObject.comps.OfType<T>());
      foreach (var child in t.children) Collect(child, list, includeInactive);
    }

    public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      SendMessage(methodName, null, options);
    }

    public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      bool found = false;
      foreach (var b in comps.OfType<MonoBehaviour>().ToArray()) found |= Engine.Call(b, methodName, value);
      if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
  }

  public class Component : Object {
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public Collider2D collider2D => GetComponent<Collider2D>();
    public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

    public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      go.SendMessage(methodName, null, options);
    }

    public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      go.SendMessage(methodName, value, options);
    }
  }

  public class Transform : Component {
    Transform up;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;

    internal Transform() { }

    public Transform parent { get => up; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 position {
      // Unity also applies the parent's rotation and scale when it converts between local and
      // world position. Here only the parent's position is added, so a rotated or scaled parent
      // does not move its children.
      get => up == null ? localPosition : up.position + localPosition;
      set => localPosition = up == null ? value : value - up.position;
    }

    public void SetParent(Transform p, bool worldPositionStays = true) {
      var world = position;
      Engine.Change(go, () => {
        if (!ReferenceEquals(up, null)) up.children.Remove(this);
        up = p;
        if (!ReferenceEquals(p, null)) p.children.Add(this);
        // Only the world position is kept here. Unity's worldPositionStays also keeps world
        // rotation and scale, but this stub leaves localEulerAngles and localScale unchanged.
        if (worldPositionStays) position = world;
      });
    }

    public Transform Find(string path) {
      var t = this;
      foreach (var part in path.Split('/'))
        if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
      return t;
    }

    // Turns the forward (z) axis toward target: pitch in x, yaw in y.
    public void LookAt(Vector3 target) {
      var d = target - position;
      if (d == Vector3.zero) return;
      localEulerAngles = new Vector3(Degrees(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Degrees(Math.Atan2(d.x, d.z)), 0);
    }

    static float Degrees(double radians) => (float)((radians * 180 / Math.PI % 360 + 360) % 360);
  }

  public class Behaviour : Component {
    bool on = true;

    public bool enabled {
      get => on;
      set {
        if (on == value) return;
        on = value;
        // A collider switched off leaves every touch it was in, so it enters again once switched on.
        if (!value && this is Collider2D) Physics2D.touching.RemoveWhere(k => k.Item1 == GetInstanceID() || k.Item2 == GetInstanceID());
        if (this is MonoBehaviour b && b.woke && gameObject.activeInHierarchy) Engine.Call(b, value ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    internal bool woke, started, held;
    internal List<Coroutine> routines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);

    public Coroutine StartCoroutine(string methodName, object value = null) {
      var m = Engine.Find(GetType(), methodName);
      if (m == null) {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      return Engine.Run(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
    }

    // Stops only the coroutines started by this name.
    public void StopCoroutine(string methodName) {
      foreach (var c in routines.ToArray()) if (c.name == methodName) c.Stop();
    }

    public void StopAllCoroutines() {
      foreach (var c in routines.ToArray()) c.Stop();
    }
  }

  public class YieldInstruction { }

  // Counts game time: resumes in the first frame at least this long after the yield.
  public class WaitForSeconds : YieldInstruction {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string name;
    internal object wait;
    internal int ready;
    internal double until;
    internal bool done;

    internal Coroutine() { }

    // Anything yielded waits at least until the next frame; WaitForSeconds its time, a Coroutine its end.
    internal bool Ready => Time.frameCount >= ready && (!(wait is WaitForSeconds) || Engine.now >= until - 1e-6) && !(wait is Coroutine c && !c.done);

    internal void Stop() {
      done = true;
      owner.routines.Remove(this);
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class RequireComponent : Attribute {
    public Type type;
    public RequireComponent(Type requiredComponent) { type = requiredComponent; }
  }
}
