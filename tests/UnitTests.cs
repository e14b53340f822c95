/*
 * Drives monsters, projectiles, the player's weapon and the pet frame by frame on level 1-1's map,
 * and checks movement, hit timing and damage. Scene resets state through TestScene.Fresh, builds
 * the map, and places the player and one monster. It disables the monster's FollowPlayer, so
 * steering changes only through explicit ForcedUpdate calls. Shoot takes an effect from the object
 * pool and launches it. TestScene.Seconds turns seconds into frames at 60 per second, so 0.5 s is
 * 30 frames.
 */
using UnityEngine;
using Xunit;

public class UnitTests
{
    // A map, the player at px and a monster at mx that does not walk by itself.
    static (PlayerBase, Monster) Scene(Unit.Code code, float px, float mx)
    {
        TestScene.Fresh();
        TestScene.Map();
        PlayerBase p = TestScene.Player(px);
        Monster m = TestScene.Monster(code, mx);
        m.GetComponent<FollowPlayer>().Enabled = false;
        return (p, m);
    }

    static Vector2 V(Component c) => c.GetComponent<Rigidbody2D>().velocity;

    static PhysicsEffect Shoot(string name, Vector3 at, Vector3 velocity, PlayerBase owner = null)
    {
        PhysicsEffect e = ObjectPool.Obtain(name).GetComponent<PhysicsEffect>();
        e.transform.position = at;
        e.owner = owner;
        // Ownerless shots, like the shurikens below, get no weapon.
        e.Weapon = owner?.weapon;
        e.velocity = velocity;
        e.show();
        return e;
    }

    [Fact]
    public void FollowPlayerSteersTowardVisibleTargetOnly()
    {
        var (p, m) = Scene(Unit.Code.BlueSlime, 0, 3);
        FollowPlayer f = m.GetComponent<FollowPlayer>();
        f.ForcedUpdate();
        // The slime at x 3 is right of the player at 0, so it must move left at full Speed. Moved
        // to x -3, it must move right.
        Assert.Equal(-m.stat.Speed, V(m).x);
        m.transform.position = new Vector3(-3, 0, 0);
        f.ForcedUpdate();
        Assert.Equal(m.stat.Speed, V(m).x);
        p.buff.add(Buff.Invisible);
        // With the player invisible, the direction no longer tracks the player: twenty updates
        // must produce both -Speed and +Speed and no other value.
        var signs = Enumerable.Range(0, 20).Select(_ => { f.ForcedUpdate(); return V(m).x; }).Distinct();
        Assert.Equal(new[] { -m.stat.Speed, m.stat.Speed }, signs.OrderBy(x => x));
    }

    [Fact]
    public void BatHoldsItsHeightWhileAliveAndFallsWhenDead()
    {
        var (p, bat) = Scene(Unit.Code.Bat, -7, 7);
        // The bat is lifted to y 5 so the test can watch it settle to its hover height.
        bat.transform.position = new Vector3(7, 5, 0);
        TestScene.Seconds(0.2f);
        float y = bat.transform.position.y, r = (float)typeof(FlyingMonster).GetField("randomedHeight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bat);
        // After 12 frames the bat must sit at 2 plus its random offset, read by reflection. That
        // offset must lie within 0.35.
        Assert.Equal((2 + r, true), (y, Math.Abs(r) <= 0.35f));
        TestScene.Seconds(0.5f);
        Assert.Equal(y, bat.transform.position.y);
        bat.HP = 0;
        TestScene.Seconds(0.3f);
        // 18 frames after HP reaches 0, the bat is partway down: above 0.01 and at least 0.1 below
        // its hover height. 30 frames later it is on the ground at 0.
        Assert.InRange(bat.transform.position.y, 0.01f, y - 0.1f);
        TestScene.Seconds(0.5f);
        Assert.Equal(0, bat.transform.position.y);
    }

    [Fact]
    public void CrawlZombieJumpsAtAttackThenLandsAndWaits()
    {
        var (p, z) = Scene(Unit.Code.CrawlZombie, 0, 0.8f);
        // Removing the weapon stops the player's automatic fire from hitting the monster.
        p.weapon = null;
        Engine.Frame();
        // At distance 0.8 the player is in reach at once, so the first frame starts a jump toward
        // the player at -2 × Speed horizontally and 3.5 upward.
        Assert.Equal((-2 * z.stat.Speed, 3.5f, true), (V(z).x, V(z).y, z.state.Attacking));
        int frames = 0;
        // The cap of 120 frames makes a zombie that never lands fail the range check instead of
        // looping forever.
        for (; V(z).x != 0 && frames < 120; frames++) Engine.Frame();
        Assert.InRange(frames, 30, 60);
        // Landing has just restarted the attack delay, and at most 0.02 s of it has run off.
        Assert.InRange(z.leftAttackDelay, z.stat.AttackSpeed - 0.02f, z.stat.AttackSpeed);
        Assert.True(z.state.Attacking);
        p.transform.position = z.transform.position;
        // With the player standing on the zombie, the wait ends early: when Attacking clears, some
        // delay must remain, at most half the AttackSpeed.
        for (frames = 0; z.state.Attacking && frames < 200; frames++) Engine.Frame();
        Assert.InRange(z.leftAttackDelay, 0.001f, z.stat.AttackSpeed * 0.5f);
        // The player in reach: the next jump comes at once, before the full AttackSpeed after landing.
        Engine.Frame();
        Assert.Equal((3.5f, true), (V(z).y, z.state.Attacking));
        // frames + 1 counts the wait after landing including the jump frame. With an AttackSpeed
        // of 1 s, this must lie between 30 and 59 frames.
        Assert.InRange(frames + 1, 0.5f * 60 * z.stat.AttackSpeed, 60 * z.stat.AttackSpeed - 1);
    }

    [Fact]
    public void CrawlZombieBoneFollowsRotationOnlyWhileAttacking()
    {
        var (p, z) = Scene(Unit.Code.CrawlZombie, 0, 0.8f);
        p.weapon = null;
        BoneFollower bone = z.GetComponentInChildren<BoneFollower>();
        Engine.Frame();
        Assert.True(z.IsAttacking && bone.followBoneRotation);
        // The 300-frame cap keeps a zombie that never stops attacking from hanging the test.
        for (int frames = 0; z.IsAttacking && frames < 300; frames++) Engine.Frame();
        Assert.False(z.IsAttacking || bone.followBoneRotation);
    }

    [Fact]
    public void MonsterHitsPlayerInReachThenWaitsItsAttackSpeed()
    {
        var (p, m) = Scene(Unit.Code.BlueSlime, 0, 0.5f);
        p.weapon = null;
        Engine.Frame();
        // At distance 0.5 the slime hits on the first frame, taking exactly one Damage off full
        // HP.
        Assert.Equal((p.MaxHP - m.stat.Damage, true), (p.HP, m.state.Attacking));
        int frames = 0;
        for (; m.state.Attacking && frames < 200; frames++) Engine.Frame();
        // Attacking lasts 89 to 91 frames, about 1.5 s, with no second hit during it. The frame
        // after it clears brings the second hit.
        Assert.InRange(frames, 89, 91);
        Assert.Equal(p.MaxHP - m.stat.Damage, p.HP);
        Engine.Frame();
        Assert.Equal(p.MaxHP - 2 * m.stat.Damage, p.HP);
    }

    [Fact]
    public void ShurikenReleasedAtOnceOnMonsterAndAfterATenthOnPlatform()
    {
        var (p, m) = Scene(Unit.Code.BlueSlime, -7, 2);
        p.weapon = null;
        // One shuriken flies right at speed 12 into the slime at x 2. The other falls straight
        // down at 12 onto the ground at x 5.
        PhysicsEffect onMonster = Shoot("ShurikenObject", new Vector3(1.3f, 0.5f, 0), new Vector3(12, 0, 0));
        PhysicsEffect onGround = Shoot("ShurikenObject", new Vector3(5, 0.5f, 0), new Vector3(0, -12, 0));
        Engine.Frames(3);
        Assert.False(onGround.moving);
        Assert.False(onMonster.gameObject.activeSelf);
        Assert.True(onGround.gameObject.activeSelf);
        // The grounded shuriken must still be active after 3 more frames and gone 6 frames after
        // that.
        TestScene.Seconds(0.05f);
        Assert.True(onGround.gameObject.activeSelf);
        TestScene.Seconds(0.1f);
        Assert.False(onGround.gameObject.activeSelf);
    }

    [Fact]
    public void TornadoKeepsItsSpeedUntilSixtyPercentThenSlows()
    {
        var (p, m) = Scene(Unit.Code.BlueSlime, 0, 7);
        PhysicsEffect t = Shoot("Tornado", new Vector3(-6, 0, 0), Vector3.zero, p);
        // Shoot passed zero velocity, so the speed of 5 comes from show().
        Assert.Equal(5, t.velocity.x);
        // time = duration 2 * 0.75 = 1.5; slowing starts at 0.9 s.
        TestScene.Seconds(0.85f);
        Assert.Equal(5, t.velocity.x);
        TestScene.Seconds(0.95f);
        // 0.95 s after the first check, the speed must be half of 5, to three decimals.
        Assert.Equal(2.5f, t.velocity.x, 3);
        // With no platform within ten units below, it keeps its height.
        t = Shoot("Tornado", new Vector3(-6, 12, 0), Vector3.zero, p);
        TestScene.Seconds(0.5f);
        // Half a second later, y must still be exactly 12.
        Assert.Equal(12f, t.transform.position.y);
    }

    [Fact]
    public void TornadoHitsAUnitInsideOncePerTick()
    {
        var (p, z) = Scene(Unit.Code.CrawlZombie, -7, 5);
        PhysicsEffect t = Shoot("Tornado", new Vector3(5, 0, 0), Vector3.zero, p);
        // Zeroing the velocity after show() keeps the tornado on the zombie at x 5 for the whole
        // test.
        t.velocity = Vector3.zero;
        float d = p.stat.Damage;
        TestScene.Seconds(0.5f);
        Assert.Equal(z.MaxHP - d, z.HP);
        TestScene.Seconds(0.1f);
        // One Damage by 0.5 s and exactly one more 0.1 s later means the zombie is hit once per
        // tick, not once per frame.
        Assert.Equal(z.MaxHP - 2 * d, z.HP);
    }

    [Fact]
    public void PlayerFiresItsWeaponAtTheNearestMonsterEveryAttackSpeed()
    {
        var (p, far) = Scene(Unit.Code.CrawlZombie, 0, -5);
        Monster near = TestScene.Monster(Unit.Code.BlueSlime, 3);
        near.GetComponent<FollowPlayer>().Enabled = false;
        // The slime at 3 is nearer to the player at 0 than the zombie at -5. It must be untouched
        // at 0.45 s, hit once by 0.8 s and twice by 1.3 s, while the zombie stays at full HP.
        TestScene.Seconds(0.45f);
        Assert.Equal(near.MaxHP, near.HP);
        TestScene.Seconds(0.35f);
        Assert.Equal((near.MaxHP - p.stat.Damage, far.MaxHP), (near.HP, far.HP));
        TestScene.Seconds(0.5f);
        Assert.Equal((near.MaxHP - 2 * p.stat.Damage, far.MaxHP), (near.HP, far.HP));
    }

    [Fact]
    public void PetFetchesGoldInRangeAndPicksItUp()
    {
        TestScene.Fresh();
        TestScene.Map();
        PlayerBase p = TestScene.Player(0);
        p.weapon = null;
        // Gold is a shared total, so it is read here and restored at the end.
        int before = Inventory.Gold;
        Gold gold = ObjectPool.Obtain("Gold").GetComponent<Gold>();
        gold.Value = 50;
        gold.transform.position = new Vector3(4, 0, 0);
        Engine.Frames(3);
        // Within 3 frames the pet targets the gold 4 units away. By 1.5 s the pet must be at x 4,
        // the 50 gold must be added, and the target must be cleared.
        Assert.Same(gold, p.pet.targetGold);
        TestScene.Seconds(1.5f);
        Assert.Equal((before + 50, 4f, null), (Inventory.Gold, p.pet.transform.position.x, p.pet.targetGold));
        Inventory.Gold = before;
    }
}
