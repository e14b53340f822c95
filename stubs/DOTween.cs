// Stand-in for DOTween (a Unity plug-in, not served): float tweens and delayed calls, advanced once a
// frame by Time.deltaTime in the update phase; a tween made during a frame starts the next one.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core {
  public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening {
  public delegate void TweenCallback();
  public enum Ease { Linear, InOutQuad }
  public enum LoopType { Restart, Yoyo }

  public class Tween {
    internal object id;
    internal DOSetter<float> setter;
    internal TweenCallback onStep, onComplete;
    internal float from, to, duration, elapsed;
    internal Ease ease = DOTween.defaultEaseType;
    internal LoopType loopType;
    internal int loops = 1, cycle, born = Time.frameCount;
    internal bool paused, killed;

    internal Tween() { }

    // Each finished cycle calls onStep; the last (none when loops is -1) then completes.
    internal void Advance(float dt) {
      elapsed += dt;
      while (elapsed >= duration) {
        elapsed -= duration;
        if (loops >= 0 && cycle + 1 >= loops) {
          Apply(1);
          if (!killed) onStep?.Invoke();
          if (killed) return;
          killed = true;
          onComplete?.Invoke();
          return;
        }
        cycle++;
        onStep?.Invoke();
        if (killed || duration <= 0) return;
      }
      Apply(elapsed / duration);
    }

    void Apply(float f) {
      if (setter == null) return;
      float t = loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - f : f;
      if (ease == Ease.InOutQuad) t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
      setter(from + (to - from) * t);
    }
  }

  public class Tweener : Tween {
    internal Tweener() { }
  }

  public static class TweenSettings {
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      t.onComplete = action;
      return t;
    }

    public static T SetId<T>(this T t, object id) where T : Tween {
      t.id = id;
      return t;
    }

    public static T SetEase<T>(this T t, Ease ease) where T : Tween {
      t.ease = ease;
      return t;
    }

    // -1 loops forever.
    public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
      t.loops = loops == 0 ? 1 : loops;
      t.loopType = loopType;
      return t;
    }
  }

  public class DOTween {
    public static Ease defaultEaseType;
    internal static List<Tween> tweens = new List<Tween>();

    public static DOTween Init() => new DOTween();
    public DOTween SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;

    public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
      Add(new Tweener { setter = setter, from = startValue, to = endValue, duration = duration });

    internal static T Add<T>(T t) where T : Tween {
      tweens.Add(t);
      return t;
    }

    // Kill drops them without OnComplete.
    public static void Kill(object id) { Each(id, t => t.killed = true); }
    public static void Pause(object id) { Each(id, t => t.paused = true); }
    public static void Play(object id) { Each(id, t => t.paused = false); }
    public static bool IsTweening(object id) => tweens.Exists(t => !t.killed && Equals(t.id, id));

    static void Each(object id, Action<Tween> action) {
      foreach (var t in tweens) if (!t.killed && Equals(t.id, id)) action(t);
    }

    internal static void Step() {
      foreach (var t in tweens.ToArray())
        if (!t.killed && !t.paused && t.born < Time.frameCount) {
          try { t.Advance(Time.deltaTime); }
          catch (Exception e) {
            t.killed = true;
            Debug.LogException(e);
          }
        }
      tweens.RemoveAll(t => t.killed);
    }
  }

  public static class DOVirtual {
    // With SetLoops(-1) the call repeats every delay.
    public static Tween DelayedCall(float delay, TweenCallback callback) => DOTween.Add(new Tween { duration = delay, onStep = callback });
  }
}
