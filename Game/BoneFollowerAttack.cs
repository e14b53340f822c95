/*
 * Every late update, the bone follower copies bone rotation only while the parent monster attacks.
 */
using UnityEngine;

public class BoneFollowerAttack : MonoBehaviour {
  private BoneFollower boneFollower;
  private Monster monster;

  void Awake() {
    boneFollower = GetComponent<BoneFollower>();
    monster = GetComponentInParent<Monster>();
  }

  void LateUpdate() {
    boneFollower.followBoneRotation = monster.IsAttacking;
  }

}
