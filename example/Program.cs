// The start: does the engine's part for the scripts in src/. It builds the scenes in code, feeds
// typed keyboard and mouse input, runs the frames and prints what a player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Level turns each layer into a one-bit mask with 1 &lt;&lt; layer, so GroundLayer 8 gives
    /// mask 256; ProjectileLayer goes on both projectile prefabs and HintLayer on the jump hint.
    /// </summary>
    const int GroundLayer = 8, ProjectileLayer = 9, HintLayer = 10;

    // The shared assets, made once a run and kept across scene loads, as the engine keeps assets.
    static Vector3Variable playerPosition, checkpoint, shotVelocity;
    static FloatVariable hp, fuel, gunBullets, headBullets;

    /// <summary>
    /// Prints the first scene's view before any input, then one view per input line until the input
    /// ends or a script has called Application.Quit.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(View());
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Console.WriteLine(Play(line));
    }

    public static void Start(string scene = "Menu")
    {
        // All seven are made anew, so each Start begins fresh: fuel at 100 and the checkpoint at
        // the player's spawn, (0, 0.5).
        playerPosition = new Vector3Variable();
        checkpoint = new Vector3Variable { Value = new Vector3(0, 0.5f) };
        shotVelocity = new Vector3Variable();
        hp = new FloatVariable();
        fuel = new FloatVariable { Value = 100 };
        gunBullets = new FloatVariable();
        headBullets = new FloatVariable();
        Application.quitting = false;
        Input.held.Clear();
        // Reseeding with 1 makes the Random.Range results after every Start repeat, so the same
        // lines of input give the same views.
        UnityEngine.Random.InitState(1);
        // Builders are stored, not called; Engine.Load runs the one named, and
        // SceneManager.LoadScene accepts only these three names.
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Level_1"] = Level;
        Engine.scenes["WinScene"] = () => Make("Won", 0, 0).AddComponent<TMP_Text>().text = "Level complete: you win!";
        Engine.Load(scene);
    }

    /// <summary>One line of input, "[frames] [words...]": holds the keys, puts the mouse at x,y and
    /// clicks the buttons named, runs the frames and returns the view.</summary>
    public static string Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        // A leading positive count is taken off the words, so "30 RightArrow" runs 30 frames
        // holding RightArrow. With no count, or with 0 or a negative one, one frame runs and that
        // first word stays to be read like the others.
        int frames = words.Count > 0 && int.TryParse(words[0], out var count) ? count : 0;
        if (frames > 0) words.RemoveAt(0);
        else frames = 1;
        // Keys are held only for this line's frames. A key held over two lines in a row gives
        // GetKeyDown only on the first line's first frame, so pressing Space again needs a line
        // without it in between.
        Input.held.Clear();
        foreach (var word in words)
        {
            var xy = word.Split(',');
            // A word is tried as a KeyCode name first (case matters, and a plain number also
            // parses as one), then as "x,y" with dots for decimals, else as the name of an active
            // object whose Button is clicked at once, before any frame runs; "x,y" parts that are
            // not numbers make float.Parse throw.
            if (Enum.TryParse(word, out KeyCode key)) Input.held.Add(key);
            else if (xy.Length == 2) Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            else Engine.Active().FirstOrDefault(g => g.name == word)?.GetComponent<Button>()?.onClick();
        }
        for (int i = 0; i < frames && !Application.quitting; i++) Engine.Frame();
        return View();
    }

    /// <summary>The scene, the time, each body's place, each text and each button.</summary>
    public static string View()
    {
        var parts = new List<string> { $"{Engine.scene} {Time.time:F2}s" };
        foreach (var g in Engine.Active())
        {
            // Only objects with a Rigidbody2D report a place, and the cast to Vector2 drops z.
            // Objects under an inactive parent, such as the hidden death panel's text and buttons,
            // are skipped because Active checks activeInHierarchy.
            if (g.GetComponent<Rigidbody2D>() != null) parts.Add($"{g.name} {(Vector2)g.transform.position}");
            if (!string.IsNullOrEmpty(g.GetComponent<TMP_Text>()?.text)) parts.Add(g.GetComponent<TMP_Text>().text);
            if (g.GetComponent<Button>() != null) parts.Add($"[{g.name}]");
        }
        return string.Join(" | ", parts);
    }

    static void Menu()
    {
        var menu = Make("Menu", 0, 0).AddComponent<SceneManagerScript>();
        Make("Play", 0, 1).AddComponent<Button>().onClick = menu.OnPlay;
        Make("Exit", 0, -1).AddComponent<Button>().onClick = menu.OnExit;
    }

    // Along the ground: death point, spawn, checkpoint, spike, hint, enemy, turret, goal.
    static void Level()
    {
        LayerMask ground = 1 << GroundLayer, projectiles = 1 << ProjectileLayer, hints = 1 << HintLayer;
        // Ground is 100 wide and 1 tall, centred at (30, -0.5). It spans x from -20 to 80 with its
        // top at y 0, where the player's and the enemy's 1x1 boxes start resting.
        Box(Make("Ground", 30, -0.5f, layer: GroundLayer), 100, 1);
        Make("Main Camera", 0, 0, tag: "MainCamera").AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
        Make("Debris", 0, 0).AddComponent<DebrisCollector>();

        // Prefabs start inactive, so they neither run nor collide; the copies that Instantiate
        // makes come out active.
        var effect = Prefab("Explosion", 0);
        var sound = effect.AddComponent<AudioSource>();
        Set(effect.AddComponent<EffectControll>(), "timeAlive", 1f, "audioSources", new[] { sound }, "useRandomAudio", true,
            "audioClips", new[] { new AudioClip { name = "Boom" }, new AudioClip { name = "Bang" } });
        // Both projectile prefabs get the same weightless body, box and explosion settings and
        // differ only in name and in the tag given as damageExclude.
        GameObject Projectile(string name, string exclude)
        {
            var projectile = Prefab(name, ProjectileLayer);
            projectile.AddComponent<Rigidbody2D>().gravityScale = 0;
            Box(projectile, 0.3f, 0.3f);
            Set(projectile.AddComponent<ExplodingProjectile>(), "Radius", 2f, "Force", 300f, "Damage", 10f,
                "EffectPrefab", effect, "damageExclude", exclude, "layerIgnore", projectiles);
            return projectile;
        }
        var shot = Projectile("Shot", "Player");
        var bullet = Projectile("Bullet", "Enemy");
        var gore = Prefab("Gore", 0);
        gore.AddComponent<Rigidbody2D>();
        Box(gore, 0.3f, 0.3f);

        Box(Make("DeathPoint", -6, 1), 1, 2, true).gameObject.AddComponent<DeathPoint>();
        var player = Make("Player", 0, 0.5f, tag: "Player");
        var body = player.AddComponent<Rigidbody2D>();
        Box(player, 1, 1);
        var anim = player.AddComponent<Animator>();
        // GroundCheck is a child at (0, -0.5), the bottom of the player's box. The enemy and the
        // turret also read playerPosition.
        Set(player.AddComponent<PlayerMovementt>(), "speed", 8f, "jumpingPower", 8f, "anim", anim, "playerFlip", player.transform,
            "rb", body, "groundCheck", Make("GroundCheck", 0, -0.5f, player.transform).transform, "groundLayer", ground,
            "checkpoint", checkpoint, "chLayers", hints, "collider", player, "location", playerPosition);
        Set(player.AddComponent<PlayerVitals>(), "MaxHp", 100f, "hp", hp);
        // T needs new() because AddComponent requires it. Both arms get the same fields, so only
        // the name, the height and the bullet counter differ.
        void Arm<T>(string name, float y, FloatVariable bullets) where T : MonoBehaviour, new()
        {
            var arm = Make(name, 0, y, player.transform);
            Set(arm.AddComponent<T>(), "myPlayer", player, "anim", arm.AddComponent<Animator>(), "velocity", shotVelocity,
                "projectile", shot, "shootParticle", arm.AddComponent<ParticleSystem>(), "shotPoint", Make(name + "Point", 1.2f, 0, arm.transform).transform,
                "ReloadTime", 1f, "startTimeBtwShots", 0.2f, "BulletSpeed", 500f, "bulletsleft", bullets, "bulletsToReload", 5f);
        }
        Arm<shoooting>("Gun", 0, gunBullets);
        Arm<HeadRotation>("Head", 0.3f, headBullets);
        Make("HealthPickup", 2, 0.5f).AddComponent<HealthPickup>();
        // Along the ground: a checkpoint trigger at x 4, and a solid spike at 8 whose 0.5-tall box
        // rests on the ground. At 14 comes a jump hint trigger on the hint layer, pointing at (10,
        // 3).
        Box(Make("Checkpoint", 4, 1), 1, 2, true).gameObject.AddComponent<Checkpoint>();
        Box(Make("Spike", 8, 0.25f), 1, 0.5f).gameObject.AddComponent<SpikeScript>();
        Set(Box(Make("JumpHint", 14, 1, layer: HintLayer), 1, 2, true).gameObject.AddComponent<EHint_Jump>(),
            "targetPosition", Make("HintTarget", 10, 3).transform, "forceMultiplyer", 12f);

        var enemy = Make("Enemy", 20, 0.5f, tag: "Enemy");
        enemy.AddComponent<Rigidbody2D>();
        Box(enemy, 1, 1);
        Set(enemy.AddComponent<AiMovement>(), "targetLocation", playerPosition, "speed", 0.3f, "preferedDistance", 3f, "drag", 0.5f, "groundLayers", ground);
        Set(enemy.AddComponent<EnemyVitals>(), "MaxHp", 20f, "prefabsToSpawn", new[] { gore }, "prefabPos", new[] { new Vector3(0, 0.5f) });

        var turret = Make("Turret", 26, 4);
        Set(turret.AddComponent<ShootingEnemyScript>(), "PlayerPosition", playerPosition, "myPlayer", player, "rotSpeed", 90f,
            "mincool", 1f, "maxcool", 2f, "ShootPoint", Make("TurretPoint", 1, 0, turret.transform).transform,
            "animator", turret.AddComponent<Animator>(), "timeToAnimate", 0.3f, "Bullet", bullet, "BulletSpeed", 500f);
        Box(Make("Goal", 32, 1), 1, 2).gameObject.AddComponent<WinnScript>();

        var hud = Make("HUD", 0, 0);
        var ui = hud.AddComponent<UImanager>();
        Set(ui, "hpFill", Make("HpBar", 0, 0, hud.transform).AddComponent<Image>(), "hpCount", Make("HpText", 0, 0, hud.transform).AddComponent<TMP_Text>(),
            "fuelFill", Make("FuelBar", 0, 0, hud.transform).AddComponent<Image>(), "fuelCount", Make("FuelText", 0, 0, hud.transform).AddComponent<TMP_Text>(),
            "dead", Make("DeathPanel", 0, 0, hud.transform), "HP_max", 100f, "HP_current", hp, "Fuel_max", 100f, "Fuel_current", fuel);
        // The panel is hidden after Set has stored it. The three children made below inherit that
        // through activeInHierarchy, so they stay out of the view and can't be clicked until the
        // panel is activated.
        ui.dead.SetActive(false);
        Make("YouDied", 0, 0, ui.dead.transform).AddComponent<TMP_Text>().text = "You died";
        Make("Respawn", 0, -1, ui.dead.transform).AddComponent<Button>().onClick = ui.Respawn;
        Make("Quit", 0, -2, ui.dead.transform).AddComponent<Button>().onClick = ui.Quit;
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static GameObject Prefab(string name, int layer)
    {
        var prefab = Make(name, 0, 0, layer: layer);
        prefab.SetActive(false);
        return prefab;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>Sets serialized fields by name, private ones too, as the engine's scene loading does:
    /// a number or a FloatVariable given for a FloatReference becomes its constant or its variable.</summary>
    static void Set(object target, params object[] fields)
    {
        // Fields come in name, value pairs. An odd count runs past the array, and a name the type
        // lacks gives a null field and a NullReferenceException; private fields declared on a base
        // class are not found.
        for (int i = 0; i < fields.Length; i += 2)
        {
            var field = target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var value = fields[i + 1];
            // A bare number is unboxed with (float), so it must be passed as a float: 8f works, 8
            // throws InvalidCastException. Any other value is set as given and must match the
            // field's type.
            if (field.FieldType == typeof(FloatReference))
                value = value is FloatVariable variable ? new FloatReference { UseConstant = false, Variable = variable } : new FloatReference { ConstantValue = (float)value };
            field.SetValue(target, value);
        }
    }
}
