using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes' root objects, built as the engine would load them, and the frames driven over them.
/// </summary>
public static class Scenes
{
    public const int FramesPerSecond = 60;

    static void Root()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>().orthographicSize = 3.6f;
        camera.transform.position = new Vector3(0, 2, -10);
        camera.AddComponent<GameCamera>();
        new GameObject("Init").AddComponent<Init>();
    }

    /// <summary>
    /// Loads the level as the level screen would and plays it until it completes, the game is over or
    /// the time limit passes. Returns what ended it.
    /// </summary>
    public static string PlayLevel(string level, int seconds)
    {
        Root();
        new GameObject("GameMap").AddComponent<GameMap>();

        string end = null;
        Action<bool> onLoad = isReload => Console.WriteLine("Level " + level + " loaded");
        Action onWave = () => Console.WriteLine("Wave complete, now wave " + (int)GameMap.Wave + " of " + (int)GameMap.WaveCount);
        Action onLevel = () => { end = "complete"; Console.WriteLine("Level complete, score " + GameMap.Score); };
        Action onOver = () => { end = "game over"; Console.WriteLine("Game over"); };
        GameMap.OnCompleteLoad += onLoad;
        GameMap.OnCompleteWave += onWave;
        GameMap.OnCompleteLevel += onLevel;
        GameMap.OnGameOver += onOver;
        try
        {
            GameMap.Load(level);
            for (int frame = 0; end == null && frame < seconds * FramesPerSecond; frame++)
            {
                Engine.Frame();
                // The map comes a frame after Load: without it the level did not load.
                if (frame == 1 && GameMap.Current == null)
                    end = "not loaded";
            }
        }
        finally
        {
            GameMap.OnCompleteLoad -= onLoad;
            GameMap.OnCompleteWave -= onWave;
            GameMap.OnCompleteLevel -= onLevel;
            GameMap.OnGameOver -= onOver;
        }
        end = end ?? "time limit";
        Console.WriteLine("Ended: " + end);
        Console.WriteLine("Gold " + Inventory.Gold + ", items in inventory " + Inventory.Count + ", best score of " + level + ": " + LevelManager.GetScore(LevelManager.StringToLevel(level)));
        return end;
    }

    /// <summary>
    /// The DevelopMode scene: a player with its weapon bone and weapon, a pet and a few monsters.
    /// </summary>
    public static PlayerBase Develop()
    {
        Root();
        Engine.Spawn(() =>
        {
            GameObject develop = new GameObject("DevelopMode");
            develop.AddComponent<DevelopMode>();
            GameObject player = Prefabs.Player("1024");
            // The scene's weapon bone holds the one weapon the player uses here.
            UnityEngine.Object.Destroy(player.GetComponent<PlayerBase>().weaponBone.GetChild(1).gameObject);
            player.transform.SetParent(develop.transform);
            Place(Resources.Load<GameObject>("BlueSlime"), develop, 3);
            Place(Resources.Load<GameObject>("Bat"), develop, -3);
            return develop;
        });
        Engine.Frames(2);
        PlayerBase p = GameMap.Player;
        ItemSlot weapon = p.data.GetEquip(Item.Part.WEAPON);
        Console.WriteLine("Equipped " + p.weapon.name + " (" + (Item.Code)weapon.Code + "), durability " + weapon.Durability + " bullets");
        return p;
    }

    static void Place(GameObject prefab, GameObject parent, float x)
    {
        GameObject unit = UnityEngine.Object.Instantiate(prefab) as GameObject;
        unit.transform.SetParent(parent.transform);
        unit.transform.localPosition = new Vector3(x, 0, 0);
    }

    /// <summary>
    /// Two players sharing monsters: a map, the player and GameMapNetwork observed by its
    /// PhotonView, in an offline room of two players where this one is the master.
    /// </summary>
    public static void Multiplay(int seconds)
    {
        PhotonNetwork.SetOfflineRoom(2, 1, true);
        Root();
        NetworkMap();
        ObjectPool.Obtain("Map_1");
        PlayerBase player = ObjectPool.Obtain(Character.Current.Class.ToString()).GetComponent<PlayerBase>();
        player.linkData(Character.Current);

        int printed = 0;
        for (int frame = 1; frame <= seconds * FramesPerSecond; frame++)
        {
            Engine.Frame();
            foreach (PhotonMessage sent in PhotonNetwork.Sent.Skip(printed).Where(m => m.Name != "OnPhotonSerializeView"))
                Console.WriteLine(string.Format("{0,5:0.00}s RPC {1}", Time.time, sent.Name));
            printed = PhotonNetwork.Sent.Count;
            if (frame % FramesPerSecond == 0)
            {
                Monster[] alive = GameMapNetwork.Monsters.Where(m => 0 < m.HP).ToArray();
                Console.WriteLine(string.Format("{0,5:0.00}s player HP {1}, gold {2}, shared monsters alive: {3} (HP {4}), monster packets held: {5}", Time.time,
                    player.HP, Inventory.Gold, alive.Length, string.Join(", ", alive.Select(m => m.HP)), GameMapNetwork.LeftMonsterCount));
            }
        }
    }

    /// <summary>
    /// The GameMapNetwork object, observed by its PhotonView.
    /// </summary>
    public static PhotonView NetworkMap()
    {
        return Engine.Spawn(() =>
        {
            GameObject network = new GameObject("GameMapNetwork");
            PhotonView view = network.AddComponent<PhotonView>();
            GameMapNetwork map = network.AddComponent<GameMapNetwork>();
            map.view = view;
            view.observed = map;
            return network;
        }).GetComponent<PhotonView>();
    }
}
