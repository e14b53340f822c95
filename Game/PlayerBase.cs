/*
 * Player unit: linkData takes the character's data, sets stat and HP, shows only the weapon child
 * named after the equipped item's code and restarts coAttack, which fires every stat.AttackSpeed
 * seconds at the nearest monster in AttackRange while the player lives and holds a weapon. Each
 * pool awake makes it GameMap.Player and, in multiplay, registers it with GameMapNetwork under the
 * Photon player ID. Entering an item's trigger picks the item up.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class PlayerBase : Unit {
  /// <summary>
  /// Monsters farther than this are not fired at.
  /// </summary>
  private const float AttackRange = 10f;

  public CharacterData data;
  public Skill skill = new Skill();
  public Buff buff = new Buff();
  public Pet pet;
  public Transform weaponBone;
  public Weapon weapon;

  private Item.Data weaponData;

  public override void AwakePoolItem() {
    base.AwakePoolItem();

    GameMap.Player = this;
    if (GameMap.mode == GameMap.Mode.Multiplay) {
      GameMapNetwork.Regist(this, PhotonNetwork.player.ID);
    }
  }

  public void linkData(CharacterData data, bool isDevelop = false) {
    this.data = data;
    stat = CharacterInfo.GetStat(data.Class);
    // HP goes through Unit's setter, so a data HP of zero or below calls die here.
    MaxHP = HP = data.HP;
    init();

    // Only the weapon object named by the equipped item's code is shown.
    ItemSlot slot = data.GetEquip(Item.Part.WEAPON);
    Item.Code code = slot != null ? (Item.Code)slot.Code : Item.Code.None;
    weapon = null;
    weaponData = null;
    for (int i = 0; i < weaponBone.childCount; i++) {
      Transform child = weaponBone.GetChild(i);
      bool equipped = child.name == code.ToString();
      child.gameObject.SetActive(equipped);
      if (equipped) {
        weapon = child.GetComponent<Weapon>();
        weapon.owner = this;
        weaponData = code.GetData();
      }
    }

    // Stopped by name before starting so repeated linkData calls leave one loop; StopCoroutine by
    // name only stops a coroutine started by name.
    StopCoroutine("coAttack");
    StartCoroutine("coAttack");
  }

  private IEnumerator coAttack() {
    while (true) {
      yield return new WaitForSeconds(stat.AttackSpeed);
      // Pause is waited out frame by frame, so the shot comes right after resume, with no fresh
      // AttackSpeed wait.
      while (GameMap.Pause) {
        yield return null;
      }

      if (0f < HP && weapon != null) {
        fire();
      }
    }
  }

  /// <summary>
  /// Fires the weapon's effect from the weapon at the nearest monster, parallel to the line between
  /// their feet. In multiplay the monsters are the shared ones GameMapNetwork holds.
  /// </summary>
  private void fire() {
    Monster target = GameMap.mode != GameMap.Mode.Multiplay ? GameMap.FindMonsterRange<Monster>(transform.position, AttackRange)
      : GameMapNetwork.Monsters.Where(m => 0 < m.HP && transform.position.Distance(m.transform.position) <= AttackRange)
        .OrderBy(m => transform.position.Distance(m.transform.position)).FirstOrDefault();
    // With no living monster in range nothing is fired and the facing stays.
    if (target == null) return;

    Direction = (target.transform.position.x < transform.position.x) ? UnitPhysics.Left : UnitPhysics.Right;

    Effect effect = ObjectPool.Obtain(weaponData.Effect).GetComponent<Effect>();
    effect.owner = this;
    effect.Weapon = weapon;
    effect.transform.position = weapon.transform.position;

    PhysicsEffect physicsEffect = effect as PhysicsEffect;
    if (physicsEffect != null) {
      // Aimed from the player's position, not the weapon's: a target 3 right and 4 up gives
      // direction (0.6, 0.8) times the weapon's velocity.
      physicsEffect.velocity = (target.transform.position - transform.position).normalized * weaponData[Item.Info.ATTACK, Option.Velocity];
    }

    effect.show();
  }

  private void OnTriggerEnter2D(Collider2D other) {
    FieldItemBase item = other.GetComponent<FieldItemBase>();
    if (item != null) {
      item.pickUp(collider2D);
    }
  }
}
