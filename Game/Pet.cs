using UnityEngine;

public class Pet : MonoBehaviour, IPoolItem {
  private const float Speed = 6f;

  /// <summary>
  /// Coins within this distance of the player are fetched (Gold measures it).
  /// </summary>
  public float PickUpRange = 3f;
  public Gold targetGold;

  public void AwakePoolItem() {
    targetGold = null;
    if (GameMap.Player != null) {
      GameMap.Player.pet = this;
    }
  }

  public void OnReleasePoolItem() {
  }

  void Update() {
    if (GameMap.Pause || targetGold == null) return;

    // A coin released, or already picked up (its collider is then off), is given up.
    if (!targetGold.gameObject.activeInHierarchy || !targetGold.collider2D.enabled) {
      targetGold = null;
      return;
    }

    Vector3 to = targetGold.transform.position - transform.position;
    float step = Speed * Time.deltaTime;
    if (to.magnitude <= step) {
      transform.position = targetGold.transform.position;
      targetGold.pickUp(collider2D);
      targetGold = null;
    }
    else {
      transform.position = transform.position + to.normalized * step;
    }
  }
}
