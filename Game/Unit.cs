/*
 * Base of every unit: holds its stat and HP, dies once when HP falls to zero or below, and resets
 * physics and pause handling on each pool awake. The dead flag, cleared only by AwakePoolItem,
 * makes die run once per use; pausing stores the velocity and stops the body, and resuming gives
 * it back.
 */
using UnityEngine;

public class Unit : UnitPhysics, IPoolItem {
  /// <summary>
  /// Names are prefab names.
  /// </summary>
  public enum Code {
    None = 0,
    BlueSlime = 1,
    Bat = 2,
    CrawlZombie = 3,
  }

  public class Stat {
    public Code Code;
    public float HP;
    public float MaxHP;
    public float Damage;
    public float Speed;
    public float AttackSpeed;
    public int EXP;
    public int Gold;

    public Stat Clone() {
      // A shallow copy is enough here: every field is a value type.
      return (Stat)MemberwiseClone();
    }
  }

  public class State {
    public bool Attacking;
  }

  public Stat stat;
  public State state = new State();
  public float MaxHP;

  private float hp;
  private bool dead;
  // The velocity held while the game is paused, given back on resume.
  private Vector2? pausedVelocity;

  /// <summary>
  /// Reaching zero or below kills the unit once, whoever set it (damage or a network merge).
  /// </summary>
  public float HP {
    get { return hp; }
    set {
      hp = value;
      if (hp <= 0 && !dead) {
        die();
      }
    }
  }

  public void applyStat(Stat stat) {
    this.stat = stat;
    MaxHP = stat.MaxHP;
    // Set after MaxHP through the setter, so a MaxHP of zero or below kills the unit at once.
    HP = MaxHP;
    init();
  }

  public virtual void init() {
  }

  public virtual void damage(float value, Unit attacker) {
    HP -= value;
  }

  public void die() {
    if (dead) return;
    // Flagged before onDie so HP changes made there do not die again.
    dead = true;

    onDie();
    GameMap.OnDeadUnit(this);
  }

  protected virtual void onDie() {
  }

  public virtual void AwakePoolItem() {
    dead = false;
    state.Attacking = false;
    UseGravity = true;
    enablePhysics = true;
    isGround = false;
    rigidbody2D.velocity = Vector2.zero;
    pausedVelocity = null;

    GameMap.RegistPauseListener(onPause, onResume);
  }

  void onPause() {
    pausedVelocity = rigidbody2D.velocity;
    rigidbody2D.velocity = Vector2.zero;
  }

  void onResume() {
    if (pausedVelocity == null) return;
    rigidbody2D.velocity = pausedVelocity.Value;
    pausedVelocity = null;
  }

  public virtual void OnReleasePoolItem() {
  }
}
