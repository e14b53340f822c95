using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Monster : Unit {
  /// <summary>
  /// Horizontal distance within which the target can be hit.
  /// </summary>
  private const float AttackRange = 1f;

  public PlayerBase TargetPlayer;
  public MonsterView view;
  public float leftAttackDelay;

  private FollowPlayer followPlayer;

  protected override void Awake() {
    base.Awake();
    followPlayer = GetComponent<FollowPlayer>();
  }

  public float SpeedAbility {
    get { return stat.Speed; }
  }

  public bool IsAttacking {
    get { return state.Attacking; }
  }

  public override void init() {
    base.init();

    leftAttackDelay = 0;
    state.Attacking = false;
    // In multiplay the view, set after this, keeps the target in step with its packet.
    TargetPlayer = GameMap.mode == GameMap.Mode.Multiplay ? GameMapNetwork.AnyPlayer : GameMap.Player;

    if (followPlayer != null) {
      followPlayer.Enabled = true;
    }

    StopCoroutine("coAttack");
    StartCoroutine("coAttack");
  }

  private IEnumerator coAttack() {
    while (true) {
      yield return null;
      if (GameMap.Pause) continue;

      // The attack lasts until leftAttackDelay runs out. A monster with an attack animation
      // (CrawlZombie) may end it sooner itself, and then attacks again at once.
      if (!state.Attacking && canAttack()) {
        attack();
      }
      else if (0 < leftAttackDelay) {
        leftAttackDelay -= Time.deltaTime;
        if (leftAttackDelay <= 0) {
          state.Attacking = false;
        }
      }
    }
  }

  private bool canAttack() {
    return TargetPlayer != null && 0f < TargetPlayer.HP && !TargetPlayer.buff.has(Buff.Invisible)
      && Mathf.Abs(TargetPlayer.transform.position.x - transform.position.x) <= AttackRange;
  }

  private void attack() {
    state.Attacking = true;
    leftAttackDelay = stat.AttackSpeed;
    Direction = (TargetPlayer.transform.position.x < transform.position.x) ? UnitPhysics.Left : UnitPhysics.Right;

    TargetPlayer.damage(stat.Damage, this);

    // The event the attack animation would send.
    gameObject.SendMessage("OnStartJumpAnimation", SendMessageOptions.DontRequireReceiver);
  }

  public override void damage(float value, Unit attacker) {
    // Shared monsters record what the local player dealt.
    if (view != null && attacker == GameMap.Player) {
      view.addDamage(value);
    }

    base.damage(value, attacker);
  }

  protected override void onDie() {
    base.onDie();

    StopCoroutine("coAttack");
    if (followPlayer != null) {
      followPlayer.Enabled = false;
    }
    state.Attacking = false;

    dropGold();

    if (GameMap.Player != null && GameMap.Player.data != null) {
      GameMap.Player.data.EXP += stat.EXP;
    }

    Item.Code drop = UnitInfo.GetDrop(stat.Code);
    if (drop != Item.Code.None) {
      FieldItem item = ObjectPool.Obtain("FieldItem").GetComponent<FieldItem>();
      item.transform.position = transform.position;
      item.Code = drop;
      item.velocityX = MathUtil.random(-0.3f, 0.3f);
      item.velocityY = MathUtil.random(3f, 4f);
    }

    // The body stays a moment before it returns to the pool.
    DOVirtual.DelayedCall(1f, () => {
      ObjectPool.Release(gameObject);
    }).SetId(gameObject);
  }

  /// <summary>
  /// Coins adding up to stat.Gold, largest first: 160 gives 100, 50 and 10.
  /// </summary>
  private void dropGold() {
    int gold = stat.Gold;
    for (int i = 0; i < Gold.Types.Length; i++) {
      while (Gold.Types[i] <= gold) {
        gold -= Gold.Types[i];

        Gold coin = ObjectPool.Obtain("Gold").GetComponent<Gold>();
        coin.Value = Gold.Types[i];
        coin.transform.position = transform.position;
        coin.velocityX = MathUtil.random(-0.3f, 0.3f);
        coin.velocityY = MathUtil.random(3f, 5f);
      }
    }
  }

  public override void OnReleasePoolItem() {
    base.OnReleasePoolItem();
    // A pending release must not hit this object after it is reused.
    DOTween.Kill(gameObject);
  }
}
