/*
 * Registers a builder for each prefab name with Resources; each builder makes a new GameObject,
 * adds the components and children the game code reads, and sets their offsets and sizes. Child
 * parents a new object and places it at a local offset, so every position below is relative to its
 * parent. Map fills MapBase's fields by name through Serialized.Set, and Player wires the weapon
 * bone and pet that PlayerBase uses.
 */
using System;
using UnityEngine;

/// <summary>
/// Stands in for the project's prefab assets: each registered name builds a fresh object, as the
/// engine would instantiate the prefab of that name.
/// </summary>
public static class Prefabs
{
    public static void Regist()
    {
        Resources.RegisterPrefab("Map_1", Map);
        // Both map names build the same map.
        Resources.RegisterPrefab("Map_2", Map);
        Resources.RegisterPrefab("BlueSlime", () => Monster<Monster>("BlueSlime"));
        // The bat is a FlyingMonster whose flyHeight of 2 is set after the component exists.
        Resources.RegisterPrefab("Bat", () => { var bat = Monster<FlyingMonster>("Bat"); bat.GetComponent<FlyingMonster>().flyHeight = 2; return bat; });
        Resources.RegisterPrefab("CrawlZombie", CrawlZombie);
        // Multiplay obtains the player by the current character's class name, so this name has to
        // match it.
        Resources.RegisterPrefab("1024", () => Player("1024"));
        Resources.RegisterPrefab("Gold", () => FieldItem<Gold>("Gold"));
        Resources.RegisterPrefab("FieldItem", () => FieldItem<FieldItem>("FieldItem"));
        Resources.RegisterPrefab("FieldItemEffect", () => With<ParticleSystem>("FieldItemEffect").AddComponent<FieldItemEffect>().gameObject);
        Resources.RegisterPrefab("UIHudText", () => With<UIHudText>("UIHudText"));
        Resources.RegisterPrefab("ShurikenObject", Shuriken);
        Resources.RegisterPrefab("Tornado", Tornado);
    }

    static GameObject With<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<T>();
        return go;
    }

    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject child = new GameObject(name);
        // The parent is set before localPosition, so the offset is taken from the parent.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    static GameObject Map()
    {
        GameObject map = new GameObject("Map");
        MapBase mapBase = map.AddComponent<MapBase>();
        // The walls sit at x = -8 and 8, 16 apart.
        Serialized.Set(mapBase, "rightWall", Child(map, "RightWall", 8, 0).transform);
        Serialized.Set(mapBase, "leftWall", Child(map, "LeftWall", -8, 0).transform);
        Serialized.Set(mapBase, "backgroundCamera", Child(map, "BackgroundCamera", 0, 0).transform);
        Serialized.Set(mapBase, "parallaxScroll", Child(map, "Parallax", 0, 0).transform);
        // The ground: a platform whose top is y = 0.
        GameObject ground = Child(map, "Ground", 0, -0.5f);
        ground.layer = Layer.Platform;
        // 40 wide around x = 0, so the ground spans -20 to 20, past both walls.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        return map;
    }

    static GameObject Monster<T>(string name) where T : Monster
    {
        GameObject monster = new GameObject(name);
        monster.AddComponent<T>();
        monster.AddComponent<FollowPlayer>();
        GameObject body = Child(monster, "Body", 0, 0.5f);
        body.layer = Layer.MonsterBody;
        // Centered 0.5 up with height 1, the body spans from the feet to 1 above them.
        body.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1);
        return monster;
    }

    // The zombie's attack is an animation: a child follows a bone of its skeleton.
    static GameObject CrawlZombie()
    {
        GameObject zombie = Monster<CrawlZombie>("CrawlZombie");
        GameObject follower = Child(zombie, "BoneFollower", 0, 0.5f);
        follower.AddComponent<BoneFollower>();
        follower.AddComponent<BoneFollowerAttack>();
        return zombie;
    }

    public static GameObject Player(string name)
    {
        GameObject player = new GameObject(name);
        player.layer = Layer.Player;
        PlayerBase playerBase = player.AddComponent<PlayerBase>();
        BoxCollider2D body = player.AddComponent<BoxCollider2D>();
        // A trigger, so items entering it reach PlayerBase.OnTriggerEnter2D without a physical
        // collision.
        body.isTrigger = true;
        body.offset = new Vector2(0, 0.5f);
        GameObject bone = Child(player, "WeaponBone", 0, 0.6f);
        // The weapon children are matched by name against the equipped item's code in linkData;
        // Develop destroys the second, WindStaff, leaving Shuriken.
        Child(bone, "Shuriken", 0, 0).AddComponent<Weapon>();
        Child(bone, "WindStaff", 0, 0).AddComponent<Weapon>();
        playerBase.weaponBone = bone.transform;
        playerBase.pet = Child(player, "Pet", -0.5f, 1).AddComponent<Pet>();
        playerBase.pet.PickUpRange = 10;
        return player;
    }

    static GameObject FieldItem<T>(string name) where T : FieldItemBase
    {
        GameObject item = new GameObject(name);
        item.layer = Layer.Item;
        item.AddComponent<Rigidbody2D>();
        item.AddComponent<BoxCollider2D>().isTrigger = true;
        T fieldItem = item.AddComponent<T>();
        fieldItem.airDrag = 1;
        fieldItem.groundDrag = 5;
        // The sprite hangs under Static, not directly under the item.
        fieldItem.staticParent = Child(item, "Static", 0, 0);
        fieldItem.sprite = Child(fieldItem.staticParent, "Sprite", 0, 0).AddComponent<tk2dSprite>();
        // Blank art: the collection is the list of sprite names.
        fieldItem.sprite.Collection.spriteNames.AddRange(Enum.GetNames(typeof(Item.Code)));
        return item;
    }

    static GameObject Shuriken()
    {
        GameObject shuriken = new GameObject("ShurikenObject");
        shuriken.AddComponent<CircleCollider2D>().radius = 0.2f;
        shuriken.AddComponent<ShurikenObject>().shurikenSprite = Child(shuriken, "Sprite", 0, 0).AddComponent<tk2dSprite>();
        return shuriken;
    }

    static GameObject Tornado()
    {
        GameObject tornado = With<ParticleSystem>("Tornado");
        tornado.GetComponent<ParticleSystem>().duration = 2;
        tornado.AddComponent<CircleCollider2D>();
        tornado.AddComponent<Tornado>();
        return tornado;
    }
}
