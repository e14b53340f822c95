/*
 * Runs the multiplayer map in an offline Photon room and checks monster spawning, monster packets
 * and the RPCs recorded in PhotonNetwork.Sent. Scene sets up the room with local player 1, then
 * the network map, the map and the player. Sync plays a peer by encoding a syncClintsMonsterRPC
 * and delivering it through PhotonView.Receive. Sent decodes the first argument of every recorded
 * message with a given name.
 */
using UnityEngine;
using Xunit;

public class NetworkTests
{
    // As the multiplay scene: the room first, then GameMapNetwork observed by its view, the map and the player.
    static (PhotonView, PlayerBase) Scene(int players, bool master)
    {
        TestScene.Fresh();
        PhotonNetwork.SetOfflineRoom(players, 1, master);
        PhotonView view = Scenes.NetworkMap();
        TestScene.Map();
        return (view, TestScene.Player(0));
    }

    static void Sync(PhotonView view, params Packet.Monster[] list)
    {
        Packet.Monsters monsters = new Packet.Monsters();
        monsters.list.AddRange(list);
        // Encode accepts Packet.Monsters only if that type was registered with
        // PhotonPeer.RegisterType; otherwise it throws ArgumentException.
        view.Receive(PhotonNetwork.Encode("syncClintsMonsterRPC", monsters, 2));
    }

    /// <summary>
    /// Recorded messages are checked after decoding, so a payload that does not round-trip through
    /// its registered writer and reader fails here too.
    /// </summary>
    static object[] Sent(string name) => PhotonNetwork.Sent.Where(s => s.Name == name).Select(s => PhotonNetwork.Decode(s.Data, out _)[0]).ToArray();

    [Fact]
    public void MasterOfTwoSpawnsEveryTwoSecondsUpToFourAndSendsTheClone()
    {
        var (view, p) = Scene(2, true);
        // The first frame spawns one monster and sends one cloneMonster that matches its packet
        // ID, code and max HP.
        Engine.Frame();
        Monster m = view.GetComponentInChildren<Monster>();
        Packet.Monster clone = (Packet.Monster)Assert.Single(Sent("cloneMonster"));
        Assert.Equal((m.view.Packet.ID, (int)Unit.Code.BlueSlime, m.MaxHP), (clone.ID, clone.Code, clone.HP));
        // The next spawn comes between 1.9 and 2.1 seconds later. Ten more seconds reach the cap
        // of four, each spawn with its own clone message.
        TestScene.Seconds(1.9f);
        Assert.Equal(1, GameMapNetwork.LeftMonsterCount);
        TestScene.Seconds(0.2f);
        Assert.Equal(2, GameMapNetwork.LeftMonsterCount);
        TestScene.Seconds(10);
        Assert.Equal((4, 4), (GameMapNetwork.LeftMonsterCount, Sent("cloneMonster").Length));
        // A monster the peer reports dead leaves the held packets, so the next one spawns.
        Sync(view, new Packet.Monster { ID = clone.ID, IsDead = true });
        Assert.Equal(3, GameMapNetwork.LeftMonsterCount);
        TestScene.Seconds(2.1f);
        Assert.Equal((4, 5), (GameMapNetwork.LeftMonsterCount, Sent("cloneMonster").Length));
    }

    [Fact]
    public void PlayerFiresAtASharedMonsterInRangeAndReportsItsDamage()
    {
        var (view, p) = Scene(2, true);
        Engine.Frame();
        Packet.Monster packet = view.GetComponentInChildren<Monster>().view.Packet;
        // Only the local player's entries are summed, so damage from anyone else does not count.
        float Dealt() => packet.TakenDamage.Where(d => d.PlayerID == PhotonNetwork.player.ID).Sum(d => d.TotalDamage);
        TestScene.Seconds(3);
        float dealt = Dealt();
        TestScene.Seconds(1);
        // The total is above zero after three seconds and grows over the next one, so firing
        // repeats.
        Assert.True(0 < dealt && dealt < Dealt(), dealt + " then " + Dealt());
    }

    [Fact]
    public void NoSpawnWithoutASecondPlayer()
    {
        var (view, p) = Scene(1, true);
        TestScene.Seconds(1);
        Assert.Equal(0, GameMapNetwork.LeftMonsterCount);
    }

    [Fact]
    public void SyncMergesOtherPlayersDamageAndKillsAtZero()
    {
        var (view, p) = Scene(2, true);
        Engine.Frame();
        Monster m = view.GetComponentInChildren<Monster>();
        Packet.Monster local = m.view.Packet;
        // Player 1 deals 30 locally, while the peer packet claims 500 by player 2 and 999 by
        // player 1.
        m.damage(30, p);
        Packet.Monster other = new Packet.Monster { ID = local.ID, HP = local.HP };
        other.AddTakenDamage(2, 500);
        other.AddTakenDamage(PhotonNetwork.player.ID, 999);
        // Synced twice, HP drops by only 530. The peer's figure for the local player is ignored,
        // and the second sync adds nothing.
        Sync(view, other);
        Sync(view, other);
        Assert.Equal(local.HP - 530, m.HP);
        Assert.Equal(new[] { (1, 30f), (2, 500f) }, local.TakenDamage.Select(d => (d.PlayerID, d.TotalDamage)).OrderBy(d => d));
        Assert.False(local.IsDead);
        // The first entry is player 2's. Raising it to the full HP marks the packet dead, and the
        // monster is gone 1.1 seconds later.
        other.TakenDamage[0].TotalDamage = local.HP;
        Sync(view, other);
        Assert.True(local.IsDead);
        TestScene.Seconds(1.1f);
        Assert.False(m.gameObject.activeSelf);
    }

    [Fact]
    public void SyncOfAnUnknownLiveMonsterSendsKillMonsterForce()
    {
        // As a client that is not the master, a live ID with no local monster gets
        // killMonsterForce, while a dead one gets nothing.
        var (view, p) = Scene(2, false);
        Sync(view, new Packet.Monster { ID = 777, Code = 1, HP = 10 }, new Packet.Monster { ID = 778, IsDead = true });
        Assert.Equal(new object[] { 777 }, Sent("killMonsterForce"));
    }

    [Fact]
    public void RegistReplacesTheEntryOfTheSameId()
    {
        TestScene.Fresh();
        PlayerBase first = TestScene.Player(0), second = TestScene.Player(1);
        // A second player registered under 5 replaces the first, whose ID then reads 0.
        GameMapNetwork.Regist(first, 5);
        GameMapNetwork.Regist(second, 5);
        Assert.Equal((second, 0), (GameMapNetwork.GetPlayer(5), GameMapNetwork.GetPlayerID(first)));
    }

    [Fact]
    public void MonsterViewAddsLocalDamageAndFollowsTheMonsterOnMaster()
    {
        var (view, p) = Scene(2, true);
        Engine.Frame();
        Monster m = view.GetComponentInChildren<Monster>();
        Packet.Monster packet = m.view.Packet;
        m.damage(7, p);
        m.damage(3, p);
        // The hit with no attacker is left out, and the two local hits merge into one entry of 10.
        m.damage(5, null);
        Assert.Equal((PhotonNetwork.player.ID, 10f), Assert.Single(packet.TakenDamage.Select(d => (d.PlayerID, d.TotalDamage))));
        m.transform.position = new Vector3(3, 0, 0);
        // On the master, one frame copies the monster's position and the target player ID into the
        // packet.
        Engine.Frame();
        Assert.Equal((m.transform.position.x, m.transform.position.y, PhotonNetwork.player.ID), (packet.X, packet.Y, packet.TargetPlayerID));
    }
}
