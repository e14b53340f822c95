/*
 * Plays levels through GameMap and checks waves, scoring, pausing, reloading, map geometry, deaths
 * and monster search on the static game state. Load builds a fresh scene that holds only the
 * level's own map. Field reads GameMap's private object registry by reflection to list live field
 * objects. Tests that subscribe to GameMap's static events remove their handlers in finally
 * blocks, so their listeners do not leak into the next test.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // The level scene with its map from GameMap.Load, as the level screen starts it.
    static void Load(string level)
    {
        TestScene.Fresh();
        // The map that TestScene.Map makes goes back to the pool, so only the map GameMap.Load
        // builds for the level is left.
        ObjectPool.Release(TestScene.Map().gameObject);
        GameMap.Load(level);
    }

    // The live field objects of type T, as GameMap registers them.
    static List<T> Field<T>()
    {
        // objectList is private and static, so it is read by reflection. Its values are
        // Transforms; inactive ones and those without a T component are dropped.
        var list = (IDictionary)typeof(GameMap).GetField("objectList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return list.Values.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).Where(c => c != null).ToList();
    }

    [Theory]
    [InlineData("1-1", 2, Unit.Code.CrawlZombie, 24f, 17, 27)] // data's override 20/15/25, EXP 17.25 and Gold 27.5 truncated
    [InlineData("1-2", 2, Unit.Code.Bat, 18f, 13, 22)]         // EXP 12 * 1.15 = 13.8 -> 13
    [InlineData("1-2", 3, Unit.Code.BlueSlime, 28f, 13, 18)]   // HP 20 + 20 * 0.2 * 2
    public void LevelSpawnsScaledWavesCompletesAndSavesScore(string level, int wave, Unit.Code code, float hp, int exp, int gold)
    {
        // Every distinct monster state seen in any frame is kept, so the asserted wave, code and
        // stats only need to appear once during the run.
        var seen = new HashSet<(int, Unit.Code, float, int, int)>();
        bool done = false;
        System.Action onDone = () => done = true;
        GameMap.OnCompleteLevel += onDone;
        try
        {
            Load(level);
            // The loop ends at level completion or after 18000 frames, so a level that never
            // finishes fails on Assert.True(done) instead of running forever.
            for (int f = 0; !done && f < 300 * 60; f++)
            {
                Engine.Frame();
                foreach (Unit u in GameMap.FindMonstersRange(Vector3.zero, 99))
                    seen.Add(((int)GameMap.Wave, u.stat.Code, u.MaxHP, u.stat.EXP, u.stat.Gold));
            }
        }
        finally { GameMap.OnCompleteLevel -= onDone; }
        Assert.True(done);
        Assert.Contains((wave, code, hp, exp, gold), seen);
        // Reloading from storage shows that the level's score was saved, not only held in memory.
        LevelManager.Load();
        Assert.Equal(GameMap.Score, LevelManager.GetScore(LevelManager.StringToLevel(level)));
    }

    [Theory]
    [InlineData(5f, 3)]
    [InlineData(4.99f, 2)]
    [InlineData(0.01f, 2)]
    [InlineData(0f, 1)]
    public void ScoreByTimeLeft(float left, int score)
    {
        (GameMap.PerfectTime, GameMap.LeftTime) = (10f, left);
        // With PerfectTime 10, exactly half left (5) still scores 3. Anything above zero, down to
        // 0.01, scores 2, and nothing left scores 1.
        Assert.Equal(score, GameMap.Score);
    }

    [Fact]
    public void PauseListenersFireOncePerChange()
    {
        TestScene.Fresh();
        int paused = 0, resumed = 0;
        System.Action p = () => paused++, r = () => resumed++;
        // The same pair is registered twice, yet each change must fire it only once.
        GameMap.RegistPauseListener(p, r);
        GameMap.RegistPauseListener(p, r);
        // Assigning the same value twice checks that a repeated assignment does not fire again.
        GameMap.Pause = GameMap.Pause = true;
        Assert.Equal((1, 0), (paused, resumed));
        GameMap.Pause = GameMap.Pause = false;
        Assert.Equal((1, 1), (paused, resumed));
    }

    [Fact]
    public void EscapeShowsOptionAndPausesUntilClosed()
    {
        Load("1-2");
        TestScene.Seconds(5);
        // One walking and one flying monster already moving after five seconds are picked, so
        // frozen x values show that the pause stopped both kinds along with the level timer.
        List<Unit> moving = GameMap.FindMonstersRange(Vector3.zero, 99).Where(u => u.GetComponent<Rigidbody2D>().velocity.x != 0).ToList();
        Unit[] units = { moving.First(u => !(u is FlyingMonster)), moving.First(u => u is FlyingMonster) };
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(GameMap.Pause && UI.Find<UIOption>().IsPauseWindow);
        float left = GameMap.LeftTime;
        float[] xs = units.Select(u => u.transform.position.x).ToArray();
        TestScene.Seconds(1);
        Assert.Equal(left, (float)GameMap.LeftTime);
        Assert.Equal(xs, units.Select(u => u.transform.position.x));
        // Closing the option window alone must resume the game; the next second shows the timer
        // and both monsters moving again.
        UI.Close<UIOption>();
        Assert.False(GameMap.Pause || UI.IsShow<UIOption>());
        TestScene.Seconds(1);
        Assert.True(GameMap.LeftTime < left && units[0].transform.position.x != xs[0] && units[1].transform.position.x != xs[1]);
    }

    [Fact]
    public void InitCountsPlayTimeWithoutAMenuInFrontAndSetsUpTheInventory()
    {
        TestScene.Fresh();
        // Init keeps private static flags that mark its setup as done. Clearing them by reflection
        // makes this new Init run its setup again.
        foreach (string field in new[] { "_inited", "_networked" })
            typeof(Init).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        (Inventory.BagSize, Inventory.Size) = (0, 0);
        // The sizes are zeroed beforehand, so 25 and 75 can only come from Init.
        new GameObject("Init").AddComponent<Init>();
        Assert.Equal((25, 75), (Inventory.BagSize, Inventory.Size));
        int start = DB.PlayTime;
        // 2.5 seconds add 2 to play time. The four seconds behind UIOption and UIMain add nothing,
        // and one more free second adds 1, giving start + 3.
        TestScene.Seconds(2.5f);
        Assert.Equal(start + 2, DB.PlayTime);
        UI.Show<UIOption>();
        TestScene.Seconds(2);
        UI.Close<UIOption>();
        UI.Show<UIMain>();
        TestScene.Seconds(2);
        Assert.Equal(start + 2, DB.PlayTime);
        UI.Close<UIMain>();
        TestScene.Seconds(1);
        Assert.Equal(start + 3, DB.PlayTime);
        // Play time is set back so the seconds this test added do not reach later tests.
        DB.PlayTime = start;
    }

    [Fact]
    public void ReLoadClearsTheFieldAndStartsTheLevelAgain()
    {
        // It stays null unless OnCompleteLoad fires, so Assert.True(reload) needs the event to
        // fire with true.
        bool? reload = null;
        System.Action<bool> onLoad = isReload => reload = isReload;
        Load("1-1");
        // Four seconds into 1-1, wave 1 has both monsters and dropped items on the field for the
        // reload to clear.
        TestScene.Seconds(4);
        List<Unit> monsters = GameMap.FindMonstersRange(Vector3.zero, 99);
        List<FieldItemBase> items = Field<FieldItemBase>();
        Assert.True(GameMap.Wave == 1 && monsters.Count > 0 && items.Count > 0);
        GameMap.OnCompleteLoad += onLoad;
        try
        {
            GameMap.ReLoad();
            Engine.Frames(2);
        }
        finally { GameMap.OnCompleteLoad -= onLoad; }
        Assert.True(reload);
        Assert.DoesNotContain(monsters.Cast<Component>().Concat(items), c => c.gameObject.activeSelf);
        Assert.Empty(GameMap.FindMonstersRange(Vector3.zero, 99));
        Assert.Empty(Field<FieldItemBase>());
        Assert.Equal(1, (int)GameMap.Wave);
        // LeftTime is back within 0.05 of PerfectTime, allowing for the two frames that ran after
        // the reload.
        Assert.InRange((float)GameMap.LeftTime, GameMap.PerfectTime - 0.05f, (float)GameMap.PerfectTime);
    }

    [Fact]
    public void MapWallsGroundAndMonsterPlacement()
    {
        TestScene.Fresh();
        MapBase map = TestScene.Map();
        // Moving the map to x 1 shifts both walls by 1, to 9 and -7. Its y of 0.5 raises the
        // ground at x 3 inside the walls, while x 30 outside them gives 0.
        map.transform.position = new Vector3(1, 0.5f, 0);
        Assert.Equal((9f, -7f), (map.RightWall, map.LeftWall));
        Assert.Equal((0.5f, 0f), (map.getGround(3), map.getGround(30)));
        Monster monster = TestScene.Monster(Unit.Code.BlueSlime, 0);
        // The placed monster must land on one of the two walls at ground height.
        map.onGenerateMonster(monster);
        Assert.Contains(monster.transform.position.x, new[] { 9f, -7f });
        Assert.Equal(0.5f, monster.transform.position.y);
    }

    [Fact]
    public void PlayerDeathShowsGameOverAfterDelay()
    {
        int over = 0;
        System.Action onOver = () => over++;
        GameMap.OnGameOver += onOver;
        try
        {
            TestScene.Fresh();
            TestScene.Map();
            PlayerBase player = TestScene.Player(0);
            // Damage equal to full HP kills the player; the game-over event and window must come
            // between 1.4 and 1.6 seconds later.
            player.damage(player.HP, null);
            TestScene.Seconds(1.4f);
            Assert.False(over > 0 || UI.IsShow<UIGameOver>());
            TestScene.Seconds(0.2f);
            Assert.True(over == 1 && UI.IsShow<UIGameOver>());
            // Paused when the wait ends, it waits until the game resumes.
            TestScene.Fresh();
            TestScene.Map();
            player = TestScene.Player(0);
            player.damage(player.HP, null);
            TestScene.Seconds(1.4f);
            // The pause at 1.4 seconds holds the wait past its end; two frames after resuming it
            // fires, and over has counted both deaths.
            GameMap.Pause = true;
            TestScene.Seconds(0.5f);
            Assert.False(over > 1 || UI.IsShow<UIGameOver>());
            GameMap.Pause = false;
            Engine.Frames(2);
            Assert.True(over == 2 && UI.IsShow<UIGameOver>());
        }
        finally { GameMap.OnGameOver -= onOver; }
    }

    [Fact]
    public void FindMonsterRangeMinExclusiveMaxInclusiveAndSide()
    {
        TestScene.Fresh();
        TestScene.Map();
        // Monsters at x 2, -3 and 5 lie at distances 2, 3 and 5 from the origin.
        Monster near = TestScene.Monster(Unit.Code.BlueSlime, 2), left = TestScene.Monster(Unit.Code.BlueSlime, -3), right = TestScene.Monster(Unit.Code.BlueSlime, 5);
        Vector3 o = Vector3.zero;
        // A minimum of 2 excludes the monster at exactly 2, leaving left at 3. A minimum of 3
        // excludes left, and a maximum of 5 includes right, while 4.9 leaves none.
        Assert.Same(left, GameMap.FindMonsterRange<Monster>(o, 2, 5));
        Assert.Same(right, GameMap.FindMonsterRange<Monster>(o, 3, 5));
        Assert.Null(GameMap.FindMonsterRange<Monster>(o, 3, 4.9f));
        // The direction overloads keep only monsters on that side within 5: near on the right,
        // left on the left.
        Assert.Same(near, GameMap.FindMonsterRange<Monster>(o, 5, Vector3.right));
        Assert.Same(left, GameMap.FindMonsterRange<Monster>(o, 5, Vector3.left));
        // The same x counts as the left side.
        Assert.Same(near, GameMap.FindMonsterRange<Monster>(new Vector3(2, 1), 1.5f, Vector3.left));
        Assert.Null(GameMap.FindMonsterRange<Monster>(new Vector3(2, 1), 1.5f, Vector3.right));
    }

    [Fact]
    public void MonsterDeathDropsGoldExpItemThenReleases()
    {
        TestScene.Fresh();
        TestScene.Map();
        PlayerBase player = TestScene.Player(-7);
        Monster monster = TestScene.Monster(Unit.Code.BlueSlime, 5);
        // 166 gold must split into coins of 100, 50, 10, 5 and 1, largest first. The kill also
        // gives 10 EXP, drops one Slime_Jelly and leaves no monster counted.
        monster.stat.Gold = 166;
        int exp = player.data.EXP;
        monster.damage(monster.HP, player);
        Assert.Equal(new[] { 100, 50, 10, 5, 1 }, Field<Gold>().Select(g => g.Value));
        Assert.Equal(exp + 10, player.data.EXP);
        Assert.Equal(Item.Code.Slime_Jelly, Field<FieldItem>().Single().Code);
        Assert.Equal(0, GameMap.LeftMonsterCount);
        // The body stays active for 0.9 seconds and is gone by 1.1.
        TestScene.Seconds(0.9f);
        Assert.True(monster.gameObject.activeSelf);
        TestScene.Seconds(0.2f);
        Assert.False(monster.gameObject.activeSelf);
    }

    [Fact]
    public void DevelopModeEquipsWeaponWithBullets()
    {
        TestScene.Fresh();
        // Develop returns a player whose data is not Character.Current, with a Shuriken equipped
        // at durability 30.
        PlayerBase player = Scenes.Develop();
        ItemSlot slot = player.data.GetEquip(Item.Part.WEAPON);
        Assert.Equal(("Shuriken", (int)Item.Code.Shuriken, 30), (player.weapon.name, slot.Code, slot.Durability));
        Assert.NotSame(Character.Current, player.data);
    }
}
