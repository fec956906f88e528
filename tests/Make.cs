// Test scenes built from the game's real classes on the engine stand-in, the way a scene file would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Static helpers the test classes call to fill scenes with the game's own components. Core
/// combines Camera, Stuff, a TroopHolder and Achievements, and Scenes registers builders that run
/// Core with one Duck troop.
/// </summary>
static class Make
{
    /// <summary>
    /// Only the name and the size are set. The tests identify sprites by name, for example by
    /// comparing a troop's sprite name with the troop name that Troop copies into it.
    /// </summary>
    public static Sprite Sprite(string name, float width = 100, float height = 100) => new Sprite { name = name, size = new Vector2(width, height) };

    public static T Object<T>(string name, GameObject parent = null) where T : Component
    {
        // parent is tested through the Object's bool conversion, so null takes the root branch.
        // Otherwise Host.Child creates the object under parent.
        var g = parent ? Host.Child(parent, name, typeof(T)) : new GameObject(name, typeof(T));
        // The component comes from the type list given at creation, so this lookup finds it
        // without AddComponent.
        return g.GetComponent<T>();
    }

    public static Camera Camera()
    {
        var camera = Object<Camera>("Main Camera");
        // Camera.main looks up this tag, and MinigameTests attaches CameraShake through it.
        camera.tag = "MainCamera";
        // A z of -10 puts the camera in front of sprites at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    public static Text Text(GameObject parent, string name, string text = "") { var t = Object<Text>(name, parent); t.text = text; return t; }

    // A tappable UI button: image, collider for the ray casts, click handler.
    public static Button Button(string name, GameObject parent = null, Vector3 position = default)
    {
        var b = Object<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        b.gameObject.AddComponent<BoxCollider>();
        // The position is in world space, and Host.Tap aims at it through the collider added
        // above.
        b.transform.position = position;
        return b;
    }

    // A troop prefab as the game's are made: body, "Sprite" and an "Attack Point" trigger ahead of it.
    public static TroopBehavior Troop(string name, int troopNum, int layer = 8, int health = 10, float attack = 5, float speed = 2)
    {
        // One root holds the physics, the collider, the Animator and TroopBehavior. TroopHolder in
        // Core keeps this object as the troop's prefab.
        GameObject p = Host.Prefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(TroopBehavior));
        p.layer = layer;
        // Layer 9 troops are turned 180° about y, which flips their local x to world -x.
        if (layer == 9) p.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.Child(p, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite(name, 200, 100);
        var attackPoint = Host.Child(p, "Attack Point", typeof(BoxCollider2D));
        // The attack trigger gets its own layer: 14 for a layer 8 troop and 15 for any other
        // layer, so a layer 9 troop gets 15.
        attackPoint.layer = layer == 8 ? 14 : 15;
        var box = attackPoint.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(1, 1);
        // The offset puts the 1x1 trigger one unit ahead along local x. For a rotated layer 9
        // troop that is one unit toward negative world x.
        box.offset = new Vector2(1, 0);
        var t = p.GetComponent<TroopBehavior>();
        t.troopNum = troopNum;
        t.maxHealth = health;
        t.attack = attack;
        t.speed = speed;
        t.attDelay = 1;
        // pointsPerKill of 5 is the kill reward that the multiplayer money check expects.
        t.pointsPerKill = 5;
        return t;
    }

    public static GameObject Effect(string name) => Host.Prefab(name);

    // The shared assets every scene's StuffHolder holds.
    public static StuffHolder Stuff()
    {
        var s = Object<StuffHolder>("Stuff Holder");
        // The masks are bit 9 (512) and bit 8 (256), which are the layers Troop gives to the two
        // sides.
        s.layerMaskEnemy = 1 << 9;
        s.layerMaskFriendly = 1 << 8;
        s.duckQuack = new AudioClip { name = "Quack" };
        s.thwakHit = new AudioClip { name = "Thwak", length = 0.3f };
        s.goldStar = Sprite("Gold Star");
        s.levelGrey = Sprite("Level Grey");
        s.zoomIn = Sprite("Zoom In");
        s.zoomOut = Sprite("Zoom Out");
        // Six sprites named Flash 0 to Flash 5.
        s.muzzleFlashes = Enumerable.Range(0, 6).Select(i => Sprite("Flash " + i)).ToArray();
        s.transition = Host.Prefab("Transition", typeof(TransitionController));
        s.readyText = Host.Prefab("Ready Text", typeof(TextMesh), typeof(TextBehavior));
        s.warningBox = Host.Prefab("Warning Box");
        // The Box/Text child lets MultiplayerTests' Warning lookup, a Text whose parent is named
        // Box, find the warning once it is spawned.
        Host.Child(Host.Child(s.warningBox, "Box"), "Text", typeof(Text));
        s.sand = Effect("Sand");
        s.blood = Effect("Blood");
        s.splash = Effect("Splash");
        s.smoke = Effect("Smoke");
        s.smokeConstant = Effect("Smoke Constant");
        s.fireConstant = Effect("Fire Constant");
        s.explosion = Effect("Explosion");
        s.explosion.tag = "Explosion";
        return s;
    }

    public static AchievementManager Achievements()
    {
        var a = Object<AchievementManager>("Achievement Manager");
        a.achievementGroups = new AchievementManager.AchievementGroup[0];
        // Seven challenges. Challenge 0 has no amounts and a single reward of 100, and challenges
        // 1 to 6 each have amounts 5 and 10 with rewards 50 and 120.
        a.dailyChallenges = Enumerable.Range(0, 7).Select(i => new AchievementManager.DailyChallenge
        {
            name = "Challenge " + i, image = Sprite("Challenge " + i),
            amounts = i == 0 ? new int[0] : new[] { 5, 10 }, rewards = i == 0 ? new[] { 100 } : new[] { 50, 120 },
        }).ToArray();
        a.notification = Host.Prefab("Notification");
        // The tag and the Panel's Text, Reward and Image children are set on the prefab, so every
        // copy made from it carries them.
        a.notification.tag = "Achievement Notif";
        var panel = Host.Child(a.notification, "Panel");
        Text(panel, "Text");
        Text(panel, "Reward");
        Host.Child(panel, "Image", typeof(Image));
        return a;
    }

    // The managers and camera every scene holds; troops are prefabs made with Troop.
    public static void Core(params TroopBehavior[] troops)
    {
        Camera();
        var sceneManager = Object<SceneManager>("Scene Manager");
        sceneManager.gameObject.AddComponent<ButtonManager>();
        sceneManager.goldStarTutorial = Host.Prefab("Gold Star Tutorial", typeof(Canvas));
        sceneManager.allGoldTutorial = Host.Prefab("All Gold Tutorial", typeof(Canvas));
        sceneManager.upgraderUnlocked = Host.Prefab("Upgrader Unlocked", typeof(Canvas));
        sceneManager.shopInfo = Host.Prefab("Shop Info", typeof(Canvas));
        sceneManager.clickSoundSqueak = new AudioClip { name = "Squeak Down" };
        sceneManager.releaseSoundSqueak = new AudioClip { name = "Squeak Up" };
        sceneManager.clickSoundNormal = new AudioClip { name = "Click Down" };
        sceneManager.releaseSoundNormal = new AudioClip { name = "Click Up" };
        Stuff();
        // Each troop gets the same shop data. The price of 10 is the amount by which the
        // multiplayer test expects money to drop when a duck is spawned.
        Object<TroopHolder>("Troop Holder").troops = troops.Select(t => new TroopHolder.Troop { prefab = t.gameObject, price = 10, cooldown = 2, shopPrice = 100, startUpgradePrice = 100 }).ToArray();
        Achievements();
    }

    // Scenes with just the managers, under each name.
    public static void Scenes(params string[] names)
    {
        // The lambda is passed and not run, so Core and a fresh Duck troop are built whenever Host
        // runs the builder.
        foreach (string name in names) Host.Scene(name, () => Core(Troop("Duck", 1)));
    }

    /// <summary>
    /// Host runs with a limit of 3 until the named scene is active. The returned bool is what the
    /// tests assert on.
    /// </summary>
    public static bool Arrive(string scene) => Host.RunUntil(() => Host.ActiveScene == scene, 3);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>
    /// FirstOrDefault returns null when nothing matches, so a missing object fails where the caller
    /// dereferences it.
    /// </summary>
    public static T Find<T>(Func<T, bool> which) where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(which);
}
