using System.Collections;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a new scene: the engine's objects gone, the game's statics as at start, the
/// prefabs registered as the start does and the data loaded by Init.
/// </summary>
static class TestScene
{
    public static readonly string Saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    public static void Fresh()
    {
        Engine.Reset();
        if (!Directory.Exists(Saves))
        {
            Application.persistentDataPath = Saves;
            Prefabs.Regist();
            Init.init();
        }
        GameMap.mode = GameMap.Mode.Single;
        GameMap.Pause = false;
        GameMap.Player = null;
        GameMap.Current = null;
        GameMap.OnPauseList.Clear();
        GameMap.OnResumeList.Clear();
        UI.OnEscapeKeyDown = null;
        Clear(typeof(GameMap), "monsterList", "objectList");
        Clear(typeof(GameMapNetwork), "_players", "_monsterObjs");
        Clear(typeof(UI), "windows");
        ((Packet.Monsters)typeof(GameMapNetwork).GetField("_monsterPackets", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).list.Clear();
        PhotonNetwork.SetOfflineRoom(1, 1, true);
    }

    static void Clear(Type type, params string[] fields)
    {
        foreach (string field in fields)
        {
            object value = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (value is IList list) list.Clear(); else ((IDictionary)value).Clear();
        }
    }

    /// <summary>The level scene's roots (camera, Init, GameMap) and the map of level 1-1.</summary>
    public static MapBase Map()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>().orthographicSize = 3.6f;
        camera.AddComponent<GameCamera>();
        new GameObject("GameMap").AddComponent<GameMap>();
        return ObjectPool.Obtain("Map_1").GetComponent<MapBase>();
    }

    /// <summary>The player as GameMap.coCreatePlayer makes it, standing at x.</summary>
    public static PlayerBase Player(float x)
    {
        PlayerBase player = ObjectPool.Obtain(Character.Current.Class.ToString()).GetComponent<PlayerBase>();
        player.linkData(Character.Current);
        player.transform.position = new Vector3(x, 0, 0);
        return player;
    }

    /// <summary>A monster of the code's stat, as GameMap.GenerateMonster makes it, standing at x.</summary>
    public static Monster Monster(Unit.Code code, float x)
    {
        Monster monster = GameMap.GenerateMonster(UnitInfo.GetInfo(code).Clone());
        monster.transform.position = new Vector3(x, code == Unit.Code.Bat ? 2 : 0, 0);
        return monster;
    }

    public static void Seconds(float seconds)
    {
        Engine.Frames((int)Math.Round(seconds * 60));
    }
}
