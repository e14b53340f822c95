using UnityEngine;

/// <summary>
/// Keeps a shared monster and its packet in step: the master writes, a client follows.
/// </summary>
public class MonsterView : MonoBehaviour {
  public Packet.Monster Packet;

  private Monster monster;

  void Awake() {
    monster = GetComponent<Monster>();
  }

  void LateUpdate() {
    if (Packet == null || monster.HP <= 0) return;

    if (PhotonNetwork.isMasterClient) {
      if (monster.TargetPlayer == null) {
        monster.TargetPlayer = GameMapNetwork.AnyPlayer;
      }

      Vector2 velocity = monster.GetComponent<Rigidbody2D>().velocity;
      Packet.X = transform.position.x;
      Packet.Y = transform.position.y;
      Packet.VelocityX = velocity.x;
      Packet.VelocityY = velocity.y;
      Packet.TargetPlayerID = GameMapNetwork.GetPlayerID(monster.TargetPlayer);
    }
    else {
      transform.position = new Vector3(Packet.X, Packet.Y, transform.position.z);
      // A target not known here falls back to any local player.
      monster.TargetPlayer = GameMapNetwork.GetPlayer(Packet.TargetPlayerID) ?? GameMapNetwork.AnyPlayer;
    }
  }

  /// <summary>
  /// Adds the local player's damage to its running total in the packet.
  /// </summary>
  public void addDamage(float damage) {
    var entry = Packet.TakenDamage.Find(x => x.PlayerID == PhotonNetwork.player.ID);
    if (entry == null) {
      entry = Packet.AddTakenDamage(PhotonNetwork.player.ID, 0f);
    }

    entry.TotalDamage += damage;
  }
}
