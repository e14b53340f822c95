// Stand-in for Unity's 2D physics (not rebuilt): bodies move by their velocity each fixed step (no
// gravity, no collision response); colliders are axis-aligned boxes and circles at transform.position +
// offset, for ray and circle casts, overlaps, and OnTriggerEnter2D when a pair with a trigger starts to touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum CollisionDetectionMode2D { None, Continuous }

  public class Rigidbody2D : Component {
    public Vector2 velocity;
    public bool isKinematic;
    public CollisionDetectionMode2D collisionDetectionMode;

    // Moves the transform (its z stays).
    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
  }

  public class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2 offset;
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

    // The shape: a box of half size Half, rounded by Round (a circle has Half zero).
    internal Vector2 Center => (Vector2)transform.position + offset;
    internal virtual Vector2 Half => Vector2.zero;
    internal virtual float Round => 0;
  }

  public class BoxCollider2D : Collider2D {
    public Vector2 size = Vector2.one;
    internal override Vector2 Half => size / 2;
  }

  public class CircleCollider2D : Collider2D {
    public float radius = 0.5f;
    internal override float Round => radius;
  }

  public struct RaycastHit2D {
    public Collider2D collider;
    public Vector2 point;
    public float distance;
  }

  public static class Physics2D {
    const float Far = float.PositiveInfinity;
    const int AllButIgnoreRaycast = ~4;
    public static Vector2 gravity = new Vector2(0, -9.81f);
    internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

    // A ray that starts inside a collider hits it at distance 0.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Far, int layerMask = AllButIgnoreRaycast) =>
      CircleCast(origin, 0, direction, distance, layerMask);

    public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Far, int layerMask = AllButIgnoreRaycast) {
      var d = direction.normalized;
      var hit = new RaycastHit2D();
      float best = Far;
      foreach (var c in Colliders(layerMask)) {
        float t = Hit(origin - c.Center, d, c.Half, c.Round + radius);
        if (t <= distance && t < best) {
          best = t;
          hit = new RaycastHit2D { collider = c, distance = t, point = Closest(origin + d * t, c) };
        }
      }
      return hit;
    }

    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllButIgnoreRaycast) =>
      Colliders(layerMask).FirstOrDefault(c => Touch(c.Center - point, c.Half, c.Round + radius));

    public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = AllButIgnoreRaycast) {
      Vector2 center = (pointA + pointB) / 2, half = new Vector2(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y)) / 2;
      return Colliders(layerMask).FirstOrDefault(c => Touch(c.Center - center, c.Half + half, c.Round));
    }

    static IEnumerable<Collider2D> Colliders(int mask) => Engine.All<Collider2D>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0);

    // Whether point p touches the rounded box (half h, radius r) centred at the origin.
    static bool Touch(Vector2 p, Vector2 h, float r) => new Vector2(Math.Max(Math.Abs(p.x) - h.x, 0), Math.Max(Math.Abs(p.y) - h.y, 0)).magnitude <= r;

    // Distance along d from o to the rounded box: two crossed boxes and four corner circles.
    static float Hit(Vector2 o, Vector2 d, Vector2 h, float r) {
      if (Touch(o, h, r)) return 0;
      float t = Math.Min(Slab(o, d, new Vector2(h.x + r, h.y)), Slab(o, d, new Vector2(h.x, h.y + r)));
      if (r > 0)
        for (int i = 0; i < 4; i++) t = Math.Min(t, Disc(o - new Vector2(i < 2 ? h.x : -h.x, i % 2 == 0 ? h.y : -h.y), d, r));
      return t;
    }

    static float Slab(Vector2 o, Vector2 d, Vector2 h) {
      float lo = 0, hi = Far;
      for (int i = 0; i < 2; i++) {
        float p = i == 0 ? o.x : o.y, v = i == 0 ? d.x : d.y, e = i == 0 ? h.x : h.y;
        if (v == 0) {
          if (Math.Abs(p) > e) return Far;
          continue;
        }
        float a = (-e - p) / v, b = (e - p) / v;
        lo = Math.Max(lo, Math.Min(a, b));
        hi = Math.Min(hi, Math.Max(a, b));
      }
      return lo <= hi ? lo : Far;
    }

    static float Disc(Vector2 m, Vector2 d, float r) {
      float b = Vector2.Dot(m, d), q = b * b - Vector2.Dot(m, m) + r * r;
      return q < 0 || b > 0 ? Far : Math.Max(0, -b - (float)Math.Sqrt(q));
    }

    static Vector2 Closest(Vector2 p, Collider2D c) {
      Vector2 o = c.Center, h = c.Half;
      var q = new Vector2(Mathf.Clamp(p.x, o.x - h.x, o.x + h.x), Mathf.Clamp(p.y, o.y - h.y, o.y + h.y));
      var v = p - q;
      return v.magnitude > c.Round ? q + v.normalized * c.Round : p;
    }

    // After each fixed step: OnTriggerEnter2D for pairs (one a trigger) that touch now and did not before.
    internal static void Triggers() {
      var cs = Engine.All<Collider2D>().Where(c => c.enabled).ToList();
      var bodies = cs.Select(c => c.attachedRigidbody).ToList();
      var now = new HashSet<(int, int)>();
      for (int i = 0; i < cs.Count; i++)
        for (int j = i + 1; j < cs.Count; j++) {
          Collider2D a = cs[i], b = cs[j];
          if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || bodies[i] != null && bodies[i] == bodies[j]) continue;
          if (!Touch(b.Center - a.Center, a.Half + b.Half, a.Round + b.Round)) continue;
          var key = (a.GetInstanceID(), b.GetInstanceID());
          if (!touching.Contains(key)) {
            Enter(a, b);
            Enter(b, a);
          }
          // A collider switched off by its enter leaves the touch.
          if (a.enabled && b.enabled) now.Add(key);
        }
      touching = now;
    }

    // Sent to the collider's object and to its body's object when that is another.
    static void Enter(Collider2D c, Collider2D other) {
      if (!c.enabled || !other.enabled || !c.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
      c.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
      var body = c.attachedRigidbody;
      if (body != null && body.gameObject != c.gameObject) body.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
    }
  }
}
