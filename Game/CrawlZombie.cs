/*
 * This monster leaps forward at double speed when its jump animation starts. On landing it stops
 * and clears its attacking flag after a random delay.
 */
using UnityEngine;
using System.Collections;

public class CrawlZombie : Monster {
  protected virtual void OnStartJumpAnimation() {
    jump(3.5f, true);

    move(stat.Speed * 2f * Direction.x, true);
  }

  protected override void OnGround() {
    stopMove(true);

    leftAttackDelay = stat.AttackSpeed;
    StartCoroutine("coAttackDelay");
  }

  private IEnumerator coAttackDelay() {
    yield return new WaitForSeconds(stat.AttackSpeed * MathUtil.random(0.5f, 1f));
    state.Attacking = false;
  }
}
