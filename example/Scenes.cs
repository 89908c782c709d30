/*
 * Builds the two scenes from code: Menu clears the scene and creates the settings, the menu
 * manager, four upgradeable stats and the skin shop buttons; Game clears it and creates the
 * sounds, HUD, floor, item spawner and the player spawner with its points, stat tables and two
 * character prefabs. Both finish with one Engine.Step once everything is wired. Small helpers
 * create named objects under a parent at a local offset and add box colliders, components and
 * audio clips. Character builds each side's prefab with Skins skins, each with an animator, a hand
 * and a two-part ragdoll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The host's part: the menu and game scenes and the two character prefabs, laid out as their assets
/// hold them. Art and sounds are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Animation event table given to every skin's Animator: each clip name maps to the event names
    /// listed for it, in order, e.g. Attack-Light lists OnMyLightAtack then EndStop.
    /// </summary>
    static readonly Dictionary<string, string[]> ClipEvents = new Dictionary<string, string[]>
    {
        { "Attack-Light", new[] { "OnMyLightAtack", "EndStop" } },
        { "AttackHeavy", new[] { "OnMyHeavyAtack", "EndStop" } },
        { "Throw", new[] { "OnThrow", "EndStop" } },
        { "ThrowHeavy", new[] { "OnThrow", "EndStop" } },
        { "PickUpLight", new[] { "EndStop" } },
        { "PickUpHeavy", new[] { "EndStop" } },
        { "Win", new[] { "Win" } },
    };

    /// <summary>
    /// Sets the shop's skin count, the skins in each character prefab and the player's icon count,
    /// so all three agree; the shop loop starts at 1 because MenuManager.isBought treats skin 0 as
    /// owned.
    /// </summary>
    public const int Skins = 5;

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // A null parent leaves the object at the scene root; the position is set after parenting,
        // so x, y and z are relative to the parent.
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Created inactive, like the no-money and win windows, which State reports through activeSelf.
    /// </summary>
    static GameObject Hidden(string name, GameObject parent)
    {
        var g = Obj(name, parent);
        g.SetActive(false);
        return g;
    }

    static Collider Box(GameObject g, float x, float y, float z, bool trigger = false)
    {
        var c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static AudioClip[] Clips(params string[] names) => System.Array.ConvertAll(names, n => new AudioClip(n));

    public static void Menu()
    {
        Engine.LoadEmptyScene();
        // Five prices at indices 0 to 4; GameSettings treats the last index as the top level.
        Add<GameSettings>("GameSettings").UpdatePrices = new[] { 0, 100, 200, 300, 400 };
        var menu = Add<MenuManager>("MenuManager");
        menu.NoMoneyWindow = Hidden("NoMoneyWindow", null);
        menu.SkinsNumber = Skins;
        Add<AdsManager>("Ads");
        Add<AnalyticsWizard>("Analytics").gameObject.AddComponent<AnalyticsWindow>();

        // statIndex follows this order, so "upgrade 0" targets Strength and "upgrade 3" Recovery.
        string[] names = { "Strength", "Power", "Stamina", "Recovery" };
        for (int i = 0; i < names.Length; i++)
        {
            var stat = Add<Stat>(names[i]);
            stat.statIndex = i;
            var pips = Obj("Pips", stat.gameObject);
            // Four pips per stat; State reports the level as the number of them that are active.
            for (int p = 0; p < 4; p++)
                Obj("Pip" + p, pips);
            stat.groupActive = pips.transform;
            stat.UpInd = Obj("UpInd", stat.gameObject);
            stat.coin = Obj("Coin", stat.gameObject);
            stat.btnUp = Add<Button>("Up", stat.gameObject);
            stat.txtCost = Add<Text>("Cost", stat.gameObject);
            stat.maxText = Add<Text>("Max", stat.gameObject);
        }

        for (int s = 1; s < Skins; s++)
            Add<ShowButton>("BuySkin" + s).Scin = s;
        Engine.Step();
    }

    public static void Game()
    {
        Engine.LoadEmptyScene();
        var sound = Add<SoundManager>("SoundManager");
        sound.gameObject.AddComponent<AudioSource>();
        sound.tik = new AudioClip("tik");
        sound.StartClip = new AudioClip("start");
        sound.jump = new AudioClip("jump");
        sound.attack = Clips("attack1", "attack2");
        sound.heavyAttack = Clips("heavyAttack");
        sound.take = new AudioClip("take");
        sound.throwLight = new AudioClip("throwLight");
        sound.throwHeavy = new AudioClip("throwHeavy");
        sound.hitThrowLight = new AudioClip("hitThrowLight");
        sound.hitThrowHeavy = new AudioClip("hitThrowHeavy");
        sound.startKnockout = new AudioClip("startKnockout");
        sound.stopKnockout = new AudioClip("stopKnockout");
        sound.death = new AudioClip("death");
        sound.laughClips = Clips("laugh1", "laugh2");
        sound.Run = Add<AudioSource>("Run", sound.gameObject);
        sound.Run.clip = new AudioClip("run");
        sound.knockout = Add<AudioSource>("Knockout", sound.gameObject);
        sound.knockout.clip = new AudioClip("knockout");

        var ui = Add<UIController>("UI");
        ui.Icon = Add<Image>("Icon", ui.gameObject);
        ui.TakeButton = Add<Button>("Take", ui.gameObject);
        ui.ThrowButton = Add<Button>("Throw", ui.gameObject);
        ui.WinWindow = Hidden("WinWindow", ui.gameObject);

        // The floor's box is 1 high and centred at y -0.5, so its top is at y 0;
        // EnemyController.OnCollisionEnter checks its Location tag to put a character back on its
        // feet.
        var floor = Obj("Floor", null, 0, -0.5f, 0);
        floor.tag = "Location";
        Box(floor, 400, 1, 400);

        var spawn = Add<SpawnObject>("SpawnObject");
        spawn.Center = Obj("Center", spawn.gameObject, 0, 3, 0).transform;
        spawn.Size = new Vector2(16, 16);
        spawn.SpawnTimeMaxMin = new Vector2(1, 3);
        // A light bottle of size 0.5 and mass 1 and a heavy barrel of size 1 and mass 5; the
        // weight picks the carry socket in EnemyController.Take and the throw clip in its Update.
        spawn.SpawnObjects = new[] { Item("Bottle", 0.5f, 1, Trash.Weight.Light), Item("Barrel", 1, 5, Trash.Weight.Heavy) };

        var players = Add<SpawnPlayers>("SpawnPlayers");
        float[,] points = { { 0, -6 }, { 6, 0 }, { -6, 0 }, { 0, 6 } };
        for (int i = 0; i < points.GetLength(0); i++)
        {
            var point = Obj("Spawn" + i, players.gameObject, points[i, 0], 1, points[i, 1]);
            // Each point stands 6 units out on an axis and faces the centre: the point at (0, -6)
            // looks along (0, 0, 6).
            point.transform.rotation = Quaternion.LookRotation(new Vector3(-points[i, 0], 0, -points[i, 1]));
        }
        players.strength = new Strength { LightAttackBase = 5, LightAttackInc = 1, HeavyAttackBase = 10, HeavyAttackInc = 2 };
        players.power = new Power
        {
            LightDamageBase = 5, LightDamageInc = 1, HeavyDamageBase = 10, HeavyDamageInc = 2,
            LightDistanceBase = 20, LightDistanceInc = 4, HeavyDistanceBase = 20, HeavyDistanceInc = 4,
        };
        players.stamina = new Stamina { StaminaBase = 100, StaminaInc = 20 };
        players.recovery = new Recovery { RecoveryBase = 5, RecoveryInc = 1 };
        players.PlayerPrefab = Character(true);
        players.EnemyPrefab = Character(false);
        Engine.Step();
    }

    static GameObject Item(string name, float size, float mass, Trash.Weight weight)
    {
        var item = Engine.Prefab(Obj(name));
        Box(item, size, size, size);
        item.AddComponent<Rigidbody>().mass = mass;
        item.AddComponent<Trash>().weight = weight;
        return item;
    }

    static GameObject Character(bool player)
    {
        // The root's tag and whether it gets a PlayerController or an EnemyController tell player
        // from enemy; EnemyController.Down checks the component.
        var root = Engine.Prefab(Obj(player ? "Player" : "Enemy"));
        root.tag = player ? "Player" : "Enemy";
        // The root body stays kinematic while the character walks; a hit makes it non-kinematic so
        // it can be pushed, and OnHit sets it back once the push has stopped.
        root.AddComponent<Rigidbody>().isKinematic = true;
        root.AddComponent<NavMeshAgent>();
        Box(root, 1, 2, 1);
        root.AddComponent<AudioSource>();
        var scins = Obj("Scins", root);
        var particles = Engine.Prefab(Obj("HitParticles"));
        particles.AddComponent<ParticleSystem>();

        for (int s = 0; s < Skins; s++)
        {
            var skin = Obj("Skin" + s, scins);
            skin.AddComponent<Animator>().events = ClipEvents;
            skin.AddComponent<PlayerEvents>();
            var hand = Add<Hand>("Hand", skin);
            // The heavy socket sits 0.3 above the light one, and a carried object is parented to
            // one of them.
            hand.transform.localPosition = new Vector3(0.4f, 0.5f, 0.5f);
            hand.LightPosition = Obj("LightPosition", hand.gameObject);
            hand.HeavyPosition = Obj("HeavyPosition", hand.gameObject, 0, 0.3f, 0);

            var body = Obj("Body", skin);
            // The body's Trash starts disabled and has the root as its MainObject, so once it is
            // enabled at knockout, picking up the body carries the whole character.
            var trash = body.AddComponent<Trash>();
            trash.MainObject = root;
            trash.weight = Trash.Weight.Heavy;
            trash.enabled = false;
            var head = Obj("Head", skin, 0, 0.6f, 0);
            // A hit on the head counts as a hit on the body's Trash.
            head.AddComponent<Trash.Child>().parent = trash;
            foreach (var part in new[] { body, head })
            {
                Box(part, 0.5f, 0.5f, 0.5f);
                var rigid = part.AddComponent<Rigidbody>();
                rigid.isKinematic = true;
                rigid.mass = 5;
            }
            // The joint links head to body, and SetScin takes the joint's connectedBody as
            // MainJoint, so MainJoint is this Body with its Trash.
            head.AddComponent<CharacterJoint>().connectedBody = body.GetComponent<Rigidbody>();
        }

        if (!player)
        {
            var enemy = root.AddComponent<EnemyController>();
            enemy.Scins = scins;
            enemy.Power = 1;
            enemy.HitParticles = particles;
        }
        else
        {
            var pc = root.AddComponent<PlayerController>();
            pc.Scins = scins;
            pc.Icons = new Sprite[Skins];
            for (int s = 0; s < Skins; s++)
                pc.Icons[s] = new Sprite("icon" + s);
            pc.AtackPoint = Obj("AtackPoint", root, 0, 0, 1);
            // A trigger box 2 units wide, centred 1 unit in front of the root.
            Box(pc.AtackPoint, 2, 2, 2, true);
            pc.LightAtackForce = 5;
            pc.HeavyAtackForce = 10;
            pc.JumpForce = 10;
            pc.SlowDownEfects = new[] { Obj("SlowDownEffect", root) };
            pc.knockoutParticles = new[] { Hidden("KnockoutParticles", root) };
            pc.Circles = new[] { Obj("Circle", root) };
            pc.HitParticles = particles;

            var reach = Obj("Reach", root);
            Box(reach, 3, 2, 3, true);
            var take = reach.AddComponent<TakeObject>();
            take.Force = 20;
            take.ForceDirection = Obj("ForceDirection", reach);
            // Euler(-5, 0, 0) tilts the throw direction 5 degrees above the horizontal.
            take.ForceDirection.transform.rotation = Quaternion.Euler(new Vector3(-5, 0, 0));
        }
        root.AddComponent<StuntmanGameController>();
        return root;
    }
}
