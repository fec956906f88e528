// A level scene ("Level N") as the game's level scenes are laid out, from the real classes.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// Builds the standard "Level N" scene the level tests use, and wraps the setup, open and play
/// steps they share. Setup comes before Open, and Open before Play.
/// </summary>
static class Level
{
    /// <summary>
    /// Shared by the enemy base and the enemy spawn point; the win test expects the camera to end 8
    /// to its left, at x = -2.
    /// </summary>
    public static readonly Vector3 EnemyBasePosition = new Vector3(6, 0, 0);

    // Ducks 1 and 2 (ground, price 10, cooldown 2) and duck 3 (air, price 30); one enemy kind.
    public static void Build(TroopBehavior enemy = null, float enemyDelay = 1000)
    {
        var duck = Make.Troop("Duck", 1);
        var soldier = Make.Troop("Soldier Duck", 2, attack: 3);
        var balloon = Make.Troop("Balloon Duck", 3);
        Make.Core(duck, soldier, balloon);
        var holder = Make.Find<TroopHolder>();
        // troops[2] is treated as the third troop given to Make.Core, the balloon duck, made an
        // air troop at price 30.
        holder.troops[2].airTroop = true;
        holder.troops[2].price = 30;
        Stuff(Make.Find<StuffHolder>());

        // The camera test checks against these values: zoomed size 6, unzoomed 10, and a pan that
        // stops 0.1 short of xPosMax = 10.
        var camera = Camera.main.gameObject.AddComponent<TouchControlCamera>();
        camera.orthoSizeUnzoomed = 10;
        camera.orthoSizeZoomed = 6;
        camera.xPosMin = -10;
        camera.xPosMax = 10;
        camera.speed = 1;
        new GameObject("Magnifying Glass", typeof(Image));
        new GameObject("Money Panel", typeof(Animator));

        var gameManager = Make.Object<GameManager>("Game Manager");
        gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.maxMoney = 100;
        gameManager.speed = 1;
        gameManager.moneyToUpgrade = 100;
        gameManager.moneyCount = Make.Text(gameManager.gameObject, "Money Count");
        gameManager.gameObjectsToMakeVisible = new[] { new GameObject("Upgrade Panel") };
        var upgrade = Make.Button("Upgrade Button");
        Make.Text(upgrade.gameObject, "Text");
        Make.Text(new GameObject("Max Text"), "Label").enabled = false;

        var canvas = Make.Object<Canvas>("Canvas");
        canvas.enabled = false;
        var selection = Make.Object<DuckSelectionController>("Duck Selection");
        selection.gameObject.AddComponent<Canvas>().enabled = false;
        var buttons = Host.Child(selection.gameObject, "Duck Buttons");
        // Names come from the prefab names, giving "Duck Button", "Soldier Duck Button" and
        // "Balloon Duck Button" at x = -4, -2 and 0. TapButton finds them by name, and troopNumber
        // counts from 1.
        for (int i = 1; i <= 3; i++)
        {
            var b = Make.Button(holder.troops[i - 1].prefab.name + " Button", buttons, new Vector3(-6 + i * 2, -4, 0));
            b.gameObject.AddComponent<SpawnButton>().troopNumber = i;
        }
        // Six slots at y = 4, from x = -4 (i = 1) to x = 6 (i = 6). A test fills all six to reach
        // the too-many-ducks warning.
        for (int i = 1; i <= 6; i++)
        {
            var slot = Make.Object<SlotScript>("Slot " + i);
            slot.gameObject.AddComponent<BoxCollider>();
            slot.transform.position = new Vector3(-6 + i * 2, 4, 0);
        }
        new GameObject("Slot Holder");
        // Ground ducks are expected to appear at x = -6 and air ducks at y = 3.
        new GameObject("Ground Duck Pos").transform.position = new Vector3(-6, 0, 0);
        new GameObject("Air Duck Pos").transform.position = new Vector3(-6, 3, 0);

        // The Mothership is on layer 8 with health 100, and the enemy base is on layer 9 with
        // health 20. The boss test brings the base from 20 to 5 and then to 4.
        Base("Mothership", 8, new Vector3(-8, 0, 0), 100);
        Base("Enemy Base", 9, EnemyBasePosition, 20).tag = "Enemy Base";

        var spawner = Make.Object<EnemySpawner>("Enemy Spawner");
        var spawnPoint = new GameObject("Enemy Spawn Point").transform;
        spawnPoint.position = EnemyBasePosition;
        spawnPoint.rotation = Quaternion.Euler(0, 180, 0);
        // With no enemy the spawner has no kinds. Otherwise it has one kind, capped at 3, whose
        // spawnDelay is enemyDelay and whose respawn time of 1000 to 1001 the wave test lowers to
        // 1.
        spawner.troops = enemy == null ? new EnemySpawner.Troop[0] : new[]
        {
            new EnemySpawner.Troop { prefab = enemy.gameObject, spawnPoint = spawnPoint, resTimeMin = 1000, resTimeMax = 1001, spawnDelay = enemyDelay, maxAllowed = 3 },
        };
    }

    /// <summary>
    /// A base is a TroopBehavior with isBase set, which Spawned uses to leave bases out; maxHealth
    /// takes the given health.
    /// </summary>
    public static GameObject Base(string name, int layer, Vector3 position, int health)
    {
        var g = new GameObject(name, typeof(Rigidbody2D), typeof(CircleCollider2D));
        g.layer = layer;
        g.transform.position = position;
        Host.Child(g, "Sprite", typeof(SpriteRenderer));
        var t = g.AddComponent<TroopBehavior>();
        t.isBase = true;
        t.maxHealth = health;
        return g;
    }

    // The level's boards and effects on the StuffHolder.
    static void Stuff(StuffHolder s)
    {
        s.cooldownBox = Host.Prefab("Cooldown Box", typeof(CooldownBoxBehavior));
        Host.Child(s.cooldownBox, "Fill", typeof(Image));

        // Win board parts start inactive; the win test expects Star Text to be active once the
        // board is shown.
        s.winBoard = Host.Prefab("Win Board");
        s.winBoard.tag = "Winning Board";
        var canvas = Host.Child(s.winBoard, "Canvas", typeof(Canvas));
        Host.Child(canvas, "Star", typeof(Image)).SetActive(false);
        foreach (var n in new[] { "Star Text", "Level Text", "DB Text", "Money Text" })
            Make.Text(canvas, n).gameObject.SetActive(false);
        Host.Child(canvas, "Done Button", typeof(Button)).SetActive(false);

        // Lose board texts and buttons start clear, disabled and inactive. The lose test expects
        // them opaque and enabled 8 s after the loss.
        s.loseBoard = Host.Prefab("Lose Board", typeof(Canvas));
        Host.Child(s.loseBoard, "Background", typeof(Image)).GetComponent<Image>().color = Color.clear;
        foreach (var n in new[] { "YOU LOST.", "DAMN.", "Tip" })
            Make.Text(s.loseBoard, n).color = Color.clear;
        foreach (var n in new[] { "Retry Button", "Give Up Button" })
        {
            var b = Host.Child(s.loseBoard, n, typeof(Image), typeof(Button));
            b.GetComponent<Image>().color = Color.clear;
            b.GetComponent<Button>().enabled = false;
            b.SetActive(false);
        }

        s.pauseBoard = Host.Prefab("Pause Board", typeof(Canvas), typeof(PauseMenu));
        s.pauseBoard.tag = "Pause Board";

        s.bux = Host.Prefab("Bux", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BuxBehavior));
        // Sprites are named by value; a bux worth 5 is expected to show sprite "5".
        s.bux.GetComponent<BuxBehavior>().sprites = new[] { Make.Sprite("1"), Make.Sprite("5"), Make.Sprite("10"), Make.Sprite("50") };
        Host.Child(s.bux, "Coin", typeof(BoxCollider));
    }

    // A fresh world with "Level 1" and the level selection to go back to.
    public static void Setup(TroopBehavior enemy = null, float enemyDelay = 1000)
    {
        // Tests that need extra objects register their own "Level 1" builder after this and call
        // Build inside it.
        Host.Reset();
        Host.Scene("Level 1", () => Build(enemy, enemyDelay));
        Make.Scenes("Play!");
    }

    public static GameManager Game => Make.Find<GameManager>();
    public static TroopBehavior Troop(string name) => GameObject.Find(name).GetComponent<TroopBehavior>();
    public static TroopBehavior[] Spawned(int troopNum) => Object.FindObjectsOfType<TroopBehavior>().Where(t => t.troopNum == troopNum && !t.isBase).ToArray();

    // Opens "Level 1" with duck 1 bought and the given ones more.
    public static void Open(int level = 1, params int[] bought)
    {
        // U1 to U4 are raised to at least 1 and higher stored values are kept: an unset key reads
        // 0 and becomes 1, while a stored 3 stays 3.
        PlayerPrefs.SetInt("Started", 1);
        PlayerPrefs.SetInt("Level", level);
        PlayerPrefs.SetInt("Duck Bux", 300);
        PlayerPrefs.SetInt("T1", 1);
        for (int u = 1; u <= 4; u++) PlayerPrefs.SetInt("U" + u, System.Math.Max(1, PlayerPrefs.GetInt("U" + u)));
        foreach (int t in bought) PlayerPrefs.SetInt("T" + t, 1);
        Host.Open("Level " + level);
        Host.Step();
    }

    public static void TapButton(string name) => Host.Tap(GameObject.Find(name).transform.position);

    // Duck 1 into slot 1, then the countdown until the level plays.
    public static void Play()
    {
        // Duck 1 is slotted first, since StartGame with no duck slotted only shows a warning. The
        // wait allows up to 6 s of countdown, and its result is not checked.
        TapButton("Duck Button");
        Host.Run(0.5f);
        Make.Find<ButtonManager>().StartGame();
        Host.RunUntil(() => Game.gameIsPlaying, 6);
    }
}
