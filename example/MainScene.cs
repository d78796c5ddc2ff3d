// The Main scene as the scene file wires it: the GameManager with every object it references, the
// spawn points, the two teams' spawners, the golem, the player with its gun and camera, the
// GameCreator, pickups and the ground.
using System;
using System.Collections.Generic;
using System.Linq;
using EnemyAI;
using GameBuilders.FPSBuilder.Core.Inventory;
using GameBuilders.FPSBuilder.Core.Managers;
using GameBuilders.FPSBuilder.Core.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly Vector3[] spawnPoints =
    {
        new Vector3(-20, 0, 20), new Vector3(0, 0, 25), new Vector3(20, 0, 20), new Vector3(-20, 0, -20), new Vector3(20, 0, -20),
    };

    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static readonly Vector3 Unit = new Vector3(1, 1, 1);

    static GameObject Shown(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = Make(name, parent, components);
        panels.Add(go);
        return go;
    }

    static GameObject Text(string name, string text, Transform parent = null)
    {
        GameObject go = Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI));
        go.GetComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    static GameObject Box(string name, Vector3 position, Vector3 center, Vector3 size, bool trigger, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = Make(name, parent);
        go.tag = tag;
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>An NPC of one team, as its prefab: tag, collider, health, and its aim point child.</summary>
    static GameObject Npc(string name, string tag, Type health)
    {
        GameObject npc = Engine.MakePrefab(Box(name, Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false, tag));
        npc.AddComponent(health);
        Make(tag == "Enemy" ? "EnemyS" : "FriendS", npc.transform).tag = tag == "Enemy" ? "EnemyS" : "FriendS";
        npc.transform.Find(tag == "Enemy" ? "EnemyS" : "FriendS").localPosition = new Vector3(0, 1.5f, 0);
        return npc;
    }

    static void MainScene()
    {
        Begin();
        Box("Ground", Vector3.zero, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), false);
        foreach (Vector3 point in spawnPoints)
        {
            GameObject spawn = Make("ESpawn");
            spawn.tag = "ESpawn";
            spawn.transform.position = point;
        }

        GameObject gameManagerObject = Make("GameManager", null, typeof(GameManager), typeof(AudioSource));
        GameManager manager = gameManagerObject.GetComponent<GameManager>();
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        Transform ui = canvas.transform;

        manager.weaponManager = Make("WeaponManager", null, typeof(WeaponManager));
        manager.ammoType = ScriptableObject.CreateInstance<AmmoType>();
        manager.enemyTreasureNumberText = Text("EnemyTreasure", "0", ui);
        manager.enemyTreasureNumberText.AddComponent<Animator>();
        manager.playerTreasureNumberText = Text("PlayerTreasure", "0", ui);
        manager.playerTreasureNumberText.AddComponent<Animator>();
        manager.deadText = Text("DeadText", "YOU DIED", ui);
        manager.normalFog = Make("NormalFog");
        manager.darkFog = Shown("DarkFog");
        manager.normalLight = Make("NormalLight");
        manager.darkLight = Make("DarkLight");
        manager.bgm1 = Make("BGM1", null, typeof(AudioSource));
        manager.bgm2 = Make("BGM2", null, typeof(AudioSource));
        manager.battleEndText = Text("BattleEnd", "BATTLE END", ui);
        manager.enemyWinText = Text("EnemyWin", "ENEMY WIN", ui);
        manager.playerWinText = Text("PlayerWin", "PLAYER WIN", ui);
        manager.enemyWinMusic = Shown("EnemyWinMusic", null, typeof(AudioSource));
        manager.playerWinMusic = Shown("PlayerWinMusic", null, typeof(AudioSource));
        manager.startPanel = Shown("StartPanel", ui, typeof(RectTransform));
        manager.startTreasureNumberText = Text("StartTreasure", "3", manager.startPanel.transform);
        manager.leftImage = Shown("LeftArrow", manager.startPanel.transform, typeof(RectTransform), typeof(Image));
        manager.rightImage = Shown("RightArrow", manager.startPanel.transform, typeof(RectTransform), typeof(Image));
        manager.controller1 = Shown("Controller1", ui, typeof(RectTransform));
        manager.controller2 = Shown("Controller2", ui, typeof(RectTransform));
        manager.subCamera = Make("SubCamera", null, typeof(Camera), typeof(AudioListener));
        manager.rankPanel = Shown("RankPanel", ui, typeof(RectTransform));
        manager.treasureBoard = Board(manager.rankPanel.transform).gameObject;
        manager.iconPanel = Shown("IconPanel", ui, typeof(RectTransform));
        manager.iconManager = Add<IconCollectionManager>("IconCollection");
        manager.iconManager.iconImages = Enumerable.Range(0, 10).Select(i => Add<Image>("Icon" + i, manager.iconPanel.transform)).ToArray();
        manager.iconManager.iconSprites = Enumerable.Range(0, 10).Select(i => new Sprite("Icon" + i)).ToArray();
        manager.iconManager.lockedSprite = new Sprite("Locked");
        manager.darkSound = new AudioClip("Dark");
        manager.countSound1 = new AudioClip("PlayerCount");
        manager.countSound2 = new AudioClip("EnemyCount");
        manager.buttonSound = new AudioClip("Decide");
        manager.buttonSound2 = new AudioClip("Step");
        manager.hpUPSound = new AudioClip("HPUp");

        manager.enemyMaster = Make("EnemyMaster");
        Add<SpawnObject>("EnemySpawn", manager.enemyMaster.transform).spawnObj = Npc("Enemy", "Enemy", typeof(EnemyHealth));
        manager.friendMaster = Make("FriendMaster");
        Add<SpawnObject>("FriendSpawn", manager.friendMaster.transform).spawnObj = Npc("Friend", "Friend", typeof(SimplePlayerHealth));
        manager.golem = Golem();
        manager.player = Player(manager);

        GameCreator creator = Add<GameCreator>("GameCreator");
        creator.gun1 = manager.player.GetComponent<PlayerShot>().weapon[0].GetComponent<Gun>();
        creator.player = manager.player;
        Add<GameplayManager>("GameplayManager").inputActions = input;

        Box("AmmoBox", new Vector3(8, 0, 0), new Vector3(0, 0.5f, 0), Unit, true, "Ammo");
        Box("Crystal", new Vector3(8, 0, 4), new Vector3(0, 0.5f, 0), Unit, true, "Crystal");
        Box("RuneStone", new Vector3(8, 0, 8), new Vector3(0, 0.5f, 0), Unit, true, "Rune", Make("Rune").transform);
        Box("HPUp", new Vector3(-8, 0, 0), new Vector3(0, 0.5f, 0), Unit, true, "HP");
        Box("HPUp2", new Vector3(-8, 0, 4), new Vector3(0, 0.5f, 0), Unit, true, "HP");
        string[] hazards = { "EClaw", "BClaw", "Fire", "Meteor", "Sword" };
        for (int i = 0; i < hazards.Length; i++)
            Box(hazards[i] + "Hazard", new Vector3(-8, 0, -4 - 4 * i), new Vector3(0, 0.5f, 0), Unit, true, hazards[i]);

        GameObject camera = manager.player.transform.Find("Main Camera").gameObject;
        details = () => new[]
        {
            "blood effect " + (camera.GetComponent<CameraFilterPack_AAA_Blood_Hit>().enabled ? "on" : "off")
                + ", shield effect " + (camera.GetComponent<CameraFilterPack_FX_Plasma>().enabled ? "on" : "off"),
            "HPMax " + GameManager.HPMax + ", player health " + manager.player.GetComponent<SimplePlayerHealth>().health
                + ", ammo " + manager.weaponManager.GetComponent<WeaponManager>().ammo,
            "icons owned: " + string.Join(" ", manager.iconManager.iconImages.Where(i => i.sprite.name != "Locked").Select(i => i.sprite.name)),
        };
    }

    static GameObject Golem()
    {
        GameObject golem = Box("Golem", new Vector3(0, 0, 15), new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), false, "Enemy");
        golem.AddComponent<EnemyHealth>().health = 30f;
        return golem;
    }

    /// <summary>The player: tag Player, a trigger collider, health, PlayerShot, and a camera holding the gun.</summary>
    static GameObject Player(GameManager manager)
    {
        GameObject player = Box("Player", Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 2, 1), true, "Player");
        player.AddComponent<AudioSource>();
        player.AddComponent<SimplePlayerHealth>();
        PlayerShot shot = player.AddComponent<PlayerShot>();
        GameObject camera = Make("Main Camera", player.transform, typeof(Camera), typeof(AudioListener),
            typeof(CameraFilterPack_AAA_Blood_Hit), typeof(CameraFilterPack_FX_Plasma));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 1.6f, 0);
        GameObject gun = Make("Gun", camera.transform, typeof(Gun));
        gun.transform.localPosition = new Vector3(0.2f, -0.2f, 0.3f);
        shot.charaCam = camera;
        shot.weapon = new[] { gun };
        shot.firePoint = Make("FirePoint", gun.transform);
        shot.rotator = camera;
        shot.rooterObject = player;
        shot.m_GunData = ScriptableObject.CreateInstance<GunData>();
        shot.m_InventoryManager = manager.weaponManager.GetComponent<WeaponManager>();
        shot.itemPickUpSound = new AudioClip("PickUp");
        shot.shieldSound = new AudioClip("Shield");
        GameObject bullet = Engine.MakePrefab(Make("Bullet", null, typeof(BulletController)));
        shot.bullet = bullet;

        RightStick look = camera.AddComponent<RightStick>();
        SetField(look, "inputActions", input);
        SetField(look, "playerBody", player.transform);
        GameObject soldier = Make("Soldier", player.transform, typeof(Animator));
        soldier.GetComponent<Animator>().events.AddRange(new[]
        {
            new ClipEvent { state = "Walk", time = 0.3f, method = "FootP" },
            new ClipEvent { state = "Dodge", time = 0f, method = "SSound" },
            new ClipEvent { state = "Magic", time = 0.3f, method = "Magic" },
            new ClipEvent { state = "Slide", time = 0f, method = "Slide" },
            new ClipEvent { state = "Slide", time = 0.8f, method = "SDelay" },
        });
        FootSound feet = soldier.AddComponent<FootSound>();
        feet.footSound = new AudioClip("Footstep");
        feet.magicSound = new AudioClip("Magic");
        feet.dodgeSound = new AudioClip("Dodge");
        feet.blade = Engine.MakePrefab(Box("MagicBlade", Vector3.zero, Vector3.zero, Unit, true, "PMissile"));
        feet.blade.AddComponent<BulletController>();
        feet.firePoint = Make("MagicPoint", soldier.transform);
        feet.firePoint.transform.localPosition = new Vector3(0, 1.2f, 0.8f);
        feet.rooterObject = player;
        feet.slideAnimObject = Make("SlideAnimation", soldier.transform, typeof(Animator));
        return player;
    }
}
