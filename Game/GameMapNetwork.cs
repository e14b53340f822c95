/*
 * Keeps multiplayer monsters in step across Photon clients. With two or more players, the master
 * client spawns a monster whenever three or fewer remain, gives it an ID and tells the others to
 * clone it. Every client registers the packet and the live object in static tables. Packet lists
 * arrive through OnPhotonSerializeView and through a repeating RPC from non-master clients.
 * mergePacket copies other players' damage totals, recomputes HP and kills monsters reported dead.
 * Static members reach the instance stored in Awake, so that instance must exist first.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameMapNetwork : MonoBehaviour {
  private static GameMapNetwork self;
  public PhotonView view;

  /// <summary>
  /// Pairs a network player ID with its local player object.
  /// </summary>
  internal class PlayerInfo {
    public int id;
    public PlayerBase player;
  }

  private static List<PlayerInfo> _players = new List<PlayerInfo>();
  /// <summary>
  /// The packet list that is sent to others. Its count is LeftMonsterCount.
  /// </summary>
  private static Packet.Monsters _monsterPackets = new Packet.Monsters();
  private static Dictionary<int, Packet.Monster> _allMonsters = new Dictionary<int, Packet.Monster>();
  /// <summary>
  /// Live monster objects, keyed by packet ID.
  /// </summary>
  private static Dictionary<int, Monster> _monsterObjs = new Dictionary<int, Monster>();

  private void Awake() {
    self = this;
    GameMap.mode = GameMap.Mode.Multiplay;

    RunPacketSender();
  }

  /// <summary>
  /// Countdown to the next spawn. It only advances on the master client. It starts at 0, so the
  /// first spawn happens at once.
  /// </summary>
  private float time;

  void Update() {
    if (PhotonNetwork.playerList.Length >= 2 && PhotonNetwork.isMasterClient) {
      time -= Time.deltaTime;
      if (LeftMonsterCount <= 3) {
        if (time <= 0f) {
          time = 2f;
          GenerateMonster(Unit.Code.BlueSlime);
        }
      }
    }
  }

  private void RunPacketSender() {
    // Kills any earlier loop tagged with this object, so only one sender loop runs.
    DOTween.Kill(gameObject);
    // Every 0.05 s, a non-master client sends its whole packet list and its player ID to the
    // others. SetLoops(-1) repeats this without end.
    DOVirtual.DelayedCall(0.05f, () => {
      if (PhotonNetwork.connected) {
        if (!PhotonNetwork.isMasterClient) {
          view.RPC("syncClintsMonsterRPC", PhotonTargets.Others, _monsterPackets, PhotonNetwork.player.ID);
        }
      }
    }).SetLoops(-1).SetId(gameObject);
  }

  public static void Regist(PlayerBase player, int id) {
    // Registering an existing ID again replaces the entry instead of adding a second one.
    PlayerInfo p = _players.Find(x => x.id == id);
    if (p != null) {
      _players.Remove(p);
    }

    p = new PlayerInfo() {
      id = id,
      player = player
    };

    _players.Add(p);
  }

  public static PlayerBase GetPlayer(int id) {
    PlayerInfo p = _players.Find(x => x.id == id);
    if (p != null) {
      return p.player;
    }

    return null;
  }

  public static int GetPlayerID(PlayerBase player) {
    PlayerInfo p = _players.Find(x => x.player == player);
    if (p != null) {
      return p.id;
    }

    // Returns 0 for a player that is not registered.
    return 0;
  }

  public static PlayerBase AnyPlayer {
    get {
      if (_players.Count == 0) return null;
      return _players[MathUtil.random(1, _players.Count) - 1].player;
    }
  }

  public static void Regist(Packet.Monster monPacket, Monster monObj) {
    _monsterPackets.list.Add(monPacket);

    // An object already holding this ID is killed and removed first, so the Add below does not
    // throw on a duplicate key.
    if (_monsterObjs.ContainsKey(monPacket.ID)) {
      self.killMonsterForce(monPacket.ID);
    }

    _monsterObjs.Add(monPacket.ID, monObj);
  }

  public static Monster ObtainMonster(Unit.Code code) {
    Monster monObj = ObjectPool.Obtain(code.ToString()).GetComponent<Monster>();
    monObj.transform.SetParent(self.transform);

    Unit.Stat stat = UnitInfo.GetInfo(code);
    // In multiplayer, MaxHP is HP times 100 and damage is fixed at 1. For example, HP 5 gives
    // MaxHP 500.
    stat.MaxHP = stat.HP * 100f;
    stat.Damage = 1f;
    monObj.applyStat(stat);

    monObj.view = monObj.AttachComponent<MonsterView>();

    return monObj;
  }

  public static Monster GenerateMonster(Unit.Code code) {
    Monster monObj = ObtainMonster(code);
    // With no X given, the map places the monster at a wall, on the ground.
    GameMap.Current.onGenerateMonster(monObj);

    Packet.Monster monPacket = new Packet.Monster();
    monPacket.ID = GenerateID();
    monPacket.Code = (int)code;
    monPacket.X = monObj.transform.position.x;
    monPacket.Y = monObj.transform.position.y;
    // The packet carries full HP. mergePacket subtracts the damage from it.
    monPacket.HP = monObj.MaxHP;

    monObj.view.Packet = monPacket;

    Regist(monPacket, monObj);

    // Other clients rebuild the same monster from this packet in cloneMonster.
    self.view.RPC("cloneMonster", PhotonTargets.Others, monPacket);

    return monObj;
  }

  [PunRPC]
  public Monster cloneMonster(Packet.Monster packet) {
    Monster monster = ObtainMonster((Unit.Code)packet.Code);
    // Places the clone at the sender's X, at the local ground height.
    GameMap.Current.onGenerateMonster(monster, packet.X);

    monster.view.Packet = packet;
    Regist(packet, monster);
    return monster;
  }


  [PunRPC]
  public void killMonsterForce(int id) {
    // An unknown ID does nothing, so repeated kill calls for one ID have no further effect.
    if (_monsterObjs.ContainsKey(id)) {
      _monsterObjs[id].stopMove(false);
      _monsterObjs[id].die();
      _monsterObjs.Remove(id);
    }
  }

  private static int _currentID = 10000;
  public static int GenerateID() {
    // Pre-increment, so the first ID is 10001. Each running game counts on its own.
    return ++_currentID;
  }

  /// <summary>
  /// The shared monsters' objects, by packet id.
  /// </summary>
  public static ICollection<Monster> Monsters {
    get {
      return _monsterObjs.Values;
    }
  }

  public static int LeftMonsterCount {
    get {
      return _monsterPackets.list.Count;
    }
  }

  /// <summary>
  /// A reused buffer for the IDs that the incoming list marks dead.
  /// </summary>
  List<int> deadMonsterList = new List<int>();

  void mergePacket(Packet.Monsters monsters) {
    deadMonsterList.Clear();

    for (int i = 0; i < monsters.list.Count; i++) {
      Packet.Monster otherMonster = monsters.list[i];
      if (otherMonster.IsDead) {
        deadMonsterList.Add(otherMonster.ID);
        continue;
      }

      Packet.Monster monster = _monsterPackets.list.Find(x => x.ID == otherMonster.ID);

      if (monster != null) {

        for (int j = 0; j < otherMonster.TakenDamage.Count; j++) {
          Packet.MonsterTakenDamage otherDamage = otherMonster.TakenDamage[j];
          // This client's own damage entry is skipped, because only this client updates it.
          if (otherDamage.PlayerID == PhotonNetwork.player.ID) continue;

          Packet.MonsterTakenDamage localDamage = monster.TakenDamage.Find(x => x.PlayerID == otherDamage.PlayerID);
          if (localDamage == null) {
            localDamage = monster.AddTakenDamage(otherDamage.PlayerID, 0f);
          }

          // The value is overwritten, not added, because TotalDamage is a running total per
          // player.
          localDamage.TotalDamage = otherDamage.TotalDamage;
        }

        float totalDamage = 0f;
        for (int j = 0; j < monster.TakenDamage.Count; j++) {
          totalDamage += monster.TakenDamage[j].TotalDamage;
        }

        Monster monObj = null;
        if (_monsterObjs.TryGetValue(monster.ID, out monObj)) {
          // HP is the packet HP minus every player's damage. For example, 500 - (120 + 80) = 300.
          monObj.HP = monster.HP - totalDamage;

          if (monObj.HP <= 0f) {
            monster.IsDead = true;
          }
        }

        // Only non-master clients take position, velocity and target from the incoming data. The
        // master keeps its own values.
        if (!PhotonNetwork.isMasterClient) {
          monster.X = otherMonster.X;
          monster.Y = otherMonster.Y;
          monster.VelocityX = otherMonster.VelocityX;
          monster.VelocityY = otherMonster.VelocityY;
          monster.TargetPlayerID = otherMonster.TargetPlayerID;
        }
      }
      else {
        // For a live monster unknown on this client, a kill for that ID is sent to the other
        // clients.
        view.RPC("killMonsterForce", PhotonTargets.Others, otherMonster.ID);
      }
    }

    for (int i = 0; i < deadMonsterList.Count; i++) {
      Packet.Monster m = _monsterPackets.list.Find(x => x.ID == deadMonsterList[i]);
      // If the ID is not in the list, Find returns null and Remove changes nothing.
      _monsterPackets.list.Remove(m);
      killMonsterForce(deadMonsterList[i]);
    }
  }

  void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
    if (stream.isWriting) {
      // Sends the whole packet list. The receiving side merges it.
      stream.SendNext(_monsterPackets);
    }
    else {
      mergePacket((Packet.Monsters)stream.ReceiveNext());
    }
  }

  [PunRPC]
  void syncClintsMonsterRPC(Packet.Monsters monsters, int playerID) {
    mergePacket(monsters);
  }
}
