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
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Five ground-level positions; MainScene makes one object per entry, all named and tagged
    /// ESpawn, so Find reaches the later ones as ESpawn#2 to ESpawn#5.
    /// </summary>
    static readonly Vector3[] spawnPoints =
    {
        new Vector3(-20, 0, 20), new Vector3(0, 0, 25), new Vector3(20, 0, 20), new Vector3(-20, 0, -20), new Vector3(20, 0, -20),
    };

    /// <summary>
    /// Writes a non-public instance field through reflection, as used for RightStick and
    /// TogglePanel. With these flags GetField does not return a private field declared on a base
    /// class, and a field it cannot find comes back as null, so SetValue then throws
    /// NullReferenceException.
    /// </summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static readonly Vector3 Unit = new Vector3(1, 1, 1);

    /// <summary>
    /// Like Make, but also records the object in panels, so Show.Scene names it under "shown" while
    /// it is active in the hierarchy; Begin empties that list when the next scene is built.
    /// </summary>
    static GameObject Shown(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = Make(name, parent, components);
        panels.Add(go);
        return go;
    }

    /// <summary>
    /// Show.Scene prints each TextMeshProUGUI by object name and text, so the string given here is
    /// what show reports until game code changes it.
    /// </summary>
    static GameObject Text(string name, string text, Transform parent = null)
    {
        GameObject go = Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI));
        go.GetComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    /// <summary>
    /// Make parents the object first with worldPositionStays false, and the position is set
    /// afterwards, so position is in world space even under a parent. The collider center is local:
    /// a center of (0, 0.5, 0) with a unit size puts the box's bottom face level with the object's
    /// origin.
    /// </summary>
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

    /// <summary>
    /// An NPC of one team, as its prefab: tag and layer, collider, agent, animator whose Shot state
    /// fires, health, the state machine, the brain with its missile, and its aim point child.
    /// </summary>
    static GameObject Npc(string name, string tag, Type health)
    {
        // enemy selects every team-dependent value below: aim point name and tag, target mask,
        // missile tag and shot sound name.
        bool enemy = tag == "Enemy";
        // The solid 1 x 2 x 1 box is centred one metre up, so from y = 0 it reaches y = 2; the
        // object carries the team tag and goes through Engine.MakePrefab before the rest is added.
        GameObject npc = Engine.MakePrefab(Box(name, Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false, tag));
        npc.layer = LayerMask.NameToLayer(tag);
        npc.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        npc.AddComponent<Animator>().events.Add(new ClipEvent { state = "Shot", time = 0.1f, method = "Shot" });
        npc.AddComponent<AudioSource>();
        // The type passed must derive from HealthManager or the cast throws InvalidCastException;
        // both kinds used here start at 3 health, set by whichever pattern matches.
        HealthManager life = (HealthManager)npc.AddComponent(health);
        if (life is EnemyHealth enemyLife) enemyLife.health = 3f;
        if (life is SimplePlayerHealth friendLife) friendLife.health = 3f;
        // The aim point must be the first child made, because the next line reaches it by
        // GetChild(0) and FirePoint is only added later.
        Make(enemy ? "EnemyS" : "FriendS", npc.transform).tag = enemy ? "EnemyS" : "FriendS";
        npc.transform.GetChild(0).localPosition = new Vector3(0, 1.5f, 0);

        StateController controller = npc.AddComponent<StateController>();
        controller.generalStats = ScriptableObject.CreateInstance<GeneralStats>();
        // Enemies look for the Friend and Player layers, friends for the Enemy layer; cover and
        // obstacle masks are the same for both teams.
        controller.generalStats.targetMask = enemy ? Layers("Friend", "Player") : Layers("Enemy");
        controller.generalStats.coverMask = Layers("Cover");
        controller.generalStats.obstacleMask = Layers("Obstacle");
        controller.classStats = ScriptableObject.CreateInstance<ClassStats>();
        controller.viewRadius = 20f;
        controller.viewAngle = 120f;
        controller.perceptionRadius = 10f;
        controller.bullets = 30;
        // Patrol runs PatrolAction and, through LookDecision, goes to Engaged when it returns true
        // and to Remain otherwise; Engaged has no actions and goes to Remain on true and back to
        // Patrol on false.
        State patrol = ScriptableObject.CreateInstance<State>();
        State engaged = ScriptableObject.CreateInstance<State>();
        State remain = ScriptableObject.CreateInstance<State>();
        patrol.name = "Patrol";
        engaged.name = "Engaged";
        remain.name = "Remain";
        LookDecision look = ScriptableObject.CreateInstance<LookDecision>();
        // EnemyAI.Action is spelled out because System is imported too, and the bare name Action
        // would be ambiguous with System.Action.
        patrol.actions = new EnemyAI.Action[] { ScriptableObject.CreateInstance<PatrolAction>() };
        patrol.transitions = new[] { new Transition { decision = look, trueState = engaged, falseState = remain } };
        engaged.transitions = new[] { new Transition { decision = look, trueState = remain, falseState = patrol } };
        controller.currentState = patrol;
        controller.remainState = remain;

        FriendBrainNew brain = npc.AddComponent<FriendBrainNew>();
        brain.firePoint = Make("FirePoint", npc.transform);
        brain.firePoint.transform.localPosition = new Vector3(0, 1.2f, 0.7f);
        brain.shotSound = new AudioClip(enemy ? "EnemyShot" : "FriendShot");
        // Each NPC gets its own missile template: a 0.3 trigger cube tagged Fire for enemies or
        // FireB for friends, passed through Engine.MakePrefab, with BulletController added after.
        brain.enemyMissile = Engine.MakePrefab(Box("Missile", Vector3.zero, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), true, enemy ? "Fire" : "FireB"));
        brain.enemyMissile.AddComponent<BulletController>();
        return npc;
    }

    /// <summary>
    /// Sums 1 &lt;&lt; layer per name. Register puts Friend and Player at layer indices 9 and 10,
    /// so Layers("Friend", "Player") gives 512 + 1024 = 1536. Each name should appear once, since a
    /// repeated name adds its bit twice instead of keeping it set.
    /// </summary>
    static int Layers(params string[] names) { return names.Sum(n => 1 << LayerMask.NameToLayer(n)); }

    static void MainScene()
    {
        Begin();
        // A 200 x 200 solid slab one metre thick, centred half a metre down so its top face is at
        // y = 0.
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

        // weaponManager holds the GameObject, not the component: Player and details both fetch
        // WeaponManager from it, so it must be set before Player is called.
        manager.weaponManager = Make("WeaponManager", null, typeof(WeaponManager));
        manager.ammoType = ScriptableObject.CreateInstance<AmmoType>();
        manager.enemyTreasureNumberText = Text("EnemyTreasure", "0", ui);
        manager.enemyTreasureNumberText.AddComponent<Animator>();
        manager.playerTreasureNumberText = Text("PlayerTreasure", "0", ui);
        manager.playerTreasureNumberText.AddComponent<Animator>();
        manager.deadText = Text("DeadText", "YOU DIED", ui);
        manager.normalFog = Make("NormalFog");
        // Of the fog and light objects only darkFog goes through Shown, so only it can appear in
        // show's "shown" line.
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
        // The arrows are Shown too, but as children of the start panel they count as active in the
        // hierarchy only while the panel is active.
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
        // Ten icon images under the icon panel and ten sprites named Icon0 to Icon9, plus a Locked
        // sprite; details counts an image as owned when its sprite's name is anything but Locked.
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
        // Order matters: Player reads manager.weaponManager, set above, and GameCreator below
        // reads the gun that Player creates.
        manager.golem = Golem();
        Field();
        manager.player = Player(manager);

        GameCreator creator = Add<GameCreator>("GameCreator");
        creator.gun1 = manager.player.GetComponent<PlayerShot>().weapon[0].GetComponent<Gun>();
        creator.player = manager.player;
        Add<GameplayManager>("GameplayManager").inputActions = input;

        // Pickups are unit trigger cubes resting on the ground, told apart by tag: ammo, crystal
        // and rune stone along x = 8, the two HP pickups along x = -8. RuneStone is parented to a
        // Rune object but still sits at (8, 0, 8), since Box sets the world position.
        Box("AmmoBox", new Vector3(8, 0, 0), new Vector3(0, 0.5f, 0), Unit, true, "Ammo");
        Box("Crystal", new Vector3(8, 0, 4), new Vector3(0, 0.5f, 0), Unit, true, "Crystal");
        Box("RuneStone", new Vector3(8, 0, 8), new Vector3(0, 0.5f, 0), Unit, true, "Rune", Make("Rune").transform);
        Box("HPUp", new Vector3(-8, 0, 0), new Vector3(0, 0.5f, 0), Unit, true, "HP");
        Box("HPUp2", new Vector3(-8, 0, 4), new Vector3(0, 0.5f, 0), Unit, true, "HP");
        // Hazards continue the x = -8 column 4 apart: i = 0 puts EClawHazard at z = -4 and i = 4
        // puts SwordHazard at z = -20; each is tagged with its bare name.
        string[] hazards = { "EClaw", "BClaw", "Fire", "Meteor", "Sword" };
        for (int i = 0; i < hazards.Length; i++)
            Box(hazards[i] + "Hazard", new Vector3(-8, 0, -4 - 4 * i), new Vector3(0, 0.5f, 0), Unit, true, hazards[i]);

        // The camera is found by the name Player gives it. details closes over it and manager and
        // is evaluated on each show, so it reports the current filter flags, health and ammo
        // rather than their values at build time.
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

    /// <summary>The golem with the bones EnemyA5 looks up, its sword boxes, effects and clip events.</summary>
    static GameObject Golem()
    {
        GameObject golem = Make("Golem", null, typeof(CharacterController), typeof(Rigidbody), typeof(NavMeshAgent),
            typeof(Animator), typeof(AudioSource), typeof(EnemyHealth));
        golem.tag = "Enemy";
        golem.layer = LayerMask.NameToLayer("Enemy");
        // Placed at (0, 0, 15) and turned 180 degrees about y, so its forward points toward -z,
        // back at the origin.
        golem.transform.position = new Vector3(0, 0, 15);
        golem.transform.rotation = Quaternion.Euler(0, 180, 0);
        CharacterController body = golem.GetComponent<CharacterController>();
        // Center 1.5 with height 3 makes the capsule span y = 0 to y = 3.
        body.center = new Vector3(0, 1.5f, 0);
        body.height = 3f;
        golem.GetComponent<EnemyHealth>().health = 30f;
        // The Fire state has two events at 0.2, BoxOn and SwordP, and BoxOff at 0.45; Combo has
        // BoxOn2 at 0.3 and BoxOff2 at 0.8.
        golem.GetComponent<Animator>().events.AddRange(new[]
        {
            new ClipEvent { state = "Fire", time = 0.2f, method = "BoxOn" },
            new ClipEvent { state = "Fire", time = 0.45f, method = "BoxOff" },
            new ClipEvent { state = "Combo", time = 0.3f, method = "BoxOn2" },
            new ClipEvent { state = "Combo", time = 0.8f, method = "BoxOff2" },
            new ClipEvent { state = "Fire", time = 0.2f, method = "SwordP" },
        });
        Transform chest = golem.transform;
        // Each bone is made under the previous one, so chest ends as the Chest transform, and
        // every bone stays at local zero.
        foreach (string bone in new[] { "Root", "Hips", "Spine", "Chest" }) chest = Make(bone, chest).transform;
        foreach (string side in new[] { "R", "L" })
        {
            Transform hand = chest;
            foreach (string bone in new[] { "Scapula_", "Shoulder_", "Elbow_", "Hand_" }) hand = Make(bone + side, hand).transform;
            // Only the hand is offset. With every ancestor at local zero and the golem's 180
            // degree turn, Hand_R's local (0.8, 1.2, 0.8) lands at world (-0.8, 1.2, 14.2).
            hand.localPosition = new Vector3(side == "R" ? 0.8f : -0.8f, 1.2f, 0.8f);
            // The box takes the hand's world position and is parented to it, so it sits at the
            // hand's origin as its first child, ahead of the Sword object.
            Box("Cube", hand.position, Vector3.zero, new Vector3(0.4f, 0.4f, 1.5f), true, "Sword", hand);
            Make("Sword", hand);
        }
        EnemyA5 a5 = golem.AddComponent<EnemyA5>();
        a5.bladeEffect = Engine.MakePrefab(Make("BladeEffect"));
        a5.crackEffect = Engine.MakePrefab(Make("CrackEffect"));
        a5.stopEffect = Make("StopEffect", golem.transform);
        a5.stopEffect.SetActive(false);
        a5.effectPoint = Make("EffectPoint", golem.transform);
        a5.swordMesh = Make("SwordMesh", golem.transform);
        a5.swordSwingSound = new AudioClip("GolemSwing");
        a5.blockSound = new AudioClip("GolemBlock");
        a5.stopSound = new AudioClip("GolemStop");
        a5.footSound = new AudioClip("GolemStep");
        return golem;
    }

    /// <summary>The patrol points, the decoy the enemies may aim at, cover, and a flame thrower's particles.</summary>
    static void Field()
    {
        // Names come from i % 3 + 1, so i = 0 and i = 3 both give Dummy1: each of Dummy1, Dummy2
        // and Dummy3 appears twice, and Find reaches the second as Dummy1#2.
        Vector3[] points = { new Vector3(-10, 0, 10), new Vector3(10, 0, 10), new Vector3(0, 0, 20), new Vector3(-10, 0, -10), new Vector3(10, 0, -10), new Vector3(0, 0, -20) };
        for (int i = 0; i < points.Length; i++)
        {
            GameObject point = Make("Dummy" + (i % 3 + 1));
            point.tag = point.name;
            point.transform.position = points[i];
        }
        GameObject decoy = Make("Decoy", null, typeof(SimplePlayerHealth));
        decoy.transform.position = new Vector3(0, 0, -5);
        Make("PDummy", decoy.transform).tag = "PDummy";
        // Solid, and on the Cover layer, which is the one the NPCs' coverMask selects.
        GameObject wall = Box("Wall", new Vector3(25, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 2, 4), false);
        wall.layer = LayerMask.NameToLayer("Cover");
        Make("Flame").tag = "PFlame";
        Box("Mine", new Vector3(-25, 0, 10), new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1), true, "Mine");
        Box("TimeSword", new Vector3(-25, 0, 14), new Vector3(0, 1, 0), new Vector3(1, 2, 1), true, "TSword");
    }

    /// <summary>The player: tag Player, a trigger collider, health, PlayerShot, and a camera holding the gun.</summary>
    static GameObject Player(GameManager manager)
    {
        // The player's collider is a trigger, not a solid box, and sits on the Player layer that
        // enemy NPCs target.
        GameObject player = Box("Player", Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 2, 1), true, "Player");
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<AudioSource>();
        player.AddComponent<SimplePlayerHealth>();
        PlayerShot shot = player.AddComponent<PlayerShot>();
        // Carries both camera filters that details reads; MainScene finds this object by the name
        // Main Camera, 1.6 above the player's origin.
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
        // SetField only finds non-public fields, so RightStick receives the shared input asset and
        // the player's transform this way.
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
        // A unit trigger cube tagged PMissile made into a template, with MagicPoint, 1.2 up and
        // 0.8 forward of the soldier, as its firePoint.
        feet.blade = Engine.MakePrefab(Box("MagicBlade", Vector3.zero, Vector3.zero, Unit, true, "PMissile"));
        feet.blade.AddComponent<BulletController>();
        feet.firePoint = Make("MagicPoint", soldier.transform);
        feet.firePoint.transform.localPosition = new Vector3(0, 1.2f, 0.8f);
        feet.rooterObject = player;
        feet.slideAnimObject = Make("SlideAnimation", soldier.transform, typeof(Animator));
        return player;
    }
}
