/*
 * While enabled, pushes the monster toward its target player after each random wait. When there is
 * no target, or the target is dead or invisible, it pushes in a random direction instead.
 */
using UnityEngine;
using System.Collections;

public class FollowPlayer : MonoBehaviour {
  private Monster monster;
  private bool _enabled = false;

  void Awake() {
    monster = GetComponent<Monster>();
  }

  protected virtual IEnumerator coUpdate() {
    // Waits one frame before the first decision.
    yield return null;
    while (true) {
      while (GameMap.Pause) {
        yield return null;
      }

      ForcedUpdate();

      yield return new WaitForSeconds(MathUtil.random(0.5f, 0.75f));
    }
  }

  public void ForcedUpdate() {
    if (GameMap.Pause) return;

    float force = 0;
    if (monster.TargetPlayer != null && 0f < monster.TargetPlayer.HP && !monster.TargetPlayer.buff.has(Buff.Invisible)) {
      if (monster.TargetPlayer.transform.position.x < transform.position.x) {
        force = -monster.SpeedAbility;
      }
      else {
        force = monster.SpeedAbility;
      }
    }
    else {
      // The sign is drawn anew on every call, so a wandering monster can reverse at any tick.
      force = monster.SpeedAbility * (MathUtil.Chance(50) ? -1 : 1);
    }

    monster.move(force, true);
  }

  public bool Enabled {
    get { return _enabled; }
    set {
      _enabled = value;
      if (value) {
        // Every true assignment starts another coUpdate loop. A false assignment stops them by
        // name.
        StartCoroutine("coUpdate");
      }
      else {
        StopCoroutine("coUpdate");
      }
    }
  }

  /// <summary>
  /// Returns -1 when the target is to the left and 1 otherwise, including when there is no target.
  /// </summary>
  public int PlayerDirection {
    get {
      if (monster.TargetPlayer != null) {
        if (monster.TargetPlayer.transform.position.x < transform.position.x) {
          return -1;
        }
      }

      return 1;
    }
  }
}
