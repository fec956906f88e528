/*
 * Spawns troops, bosses and projectiles on an open field and checks their special behaviour
 * through health, velocities, parenting, spawned clones and saved keys. Field resets the host with
 * the core objects and a CameraShake. Spawn builds a troop prefab, adds the behaviour under test,
 * applies extra setup and instantiates it, so each clone carries that setup. Ducks use layer 8 and
 * the enemies they fight use layer 9.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class TroopTests
{
    static void Field()
    {
        Host.Reset();
        Make.Core(Make.Troop("Duck", 1));
        Make.Object<CameraShake>("Shake");
    }

    // A troop made from a prefab with extra parts, placed on the lane.
    static T Spawn<T>(string name, int layer, Vector3 at, System.Action<TroopBehavior> extra = null, int health = 10) where T : Component
    {
        // Layer 8 troops get 1 as the second argument and all others 101; health defaults to 10.
        var prefab = Make.Troop(name, layer == 8 ? 1 : 101, layer, health);
        // The behaviour is added only if the prefab lacks it, and extra runs on the prefab before
        // cloning so the clone copies whatever it sets.
        if (!prefab.GetComponent<T>()) prefab.gameObject.AddComponent<T>();
        extra?.Invoke(prefab);
        // T is taken from the clone, not the prefab, so tests act on the placed troop.
        return Object.Instantiate(prefab.gameObject, at, prefab.transform.rotation).GetComponent<T>();
    }

    static TroopBehavior Troop(string name, int layer, Vector3 at, int health = 10) => Spawn<TroopBehavior>(name, layer, at, null, health);

    [Fact]
    public void SpecialTroops()
    {
        Field();
        // The ninja hides within about half a second, turning its collider and sprite off and
        // leaving a Wood clone. It reappears once it has a target, here the monkey 12 units ahead.
        var ninja = Spawn<NinjaDuckBehavior>("Ninja", 8, Vector3.zero, t =>
        {
            t.GetComponent<NinjaDuckBehavior>().smoke = Make.Effect("Smoke");
            t.GetComponent<NinjaDuckBehavior>().woodPrefab = Host.Prefab("Wood", typeof(Rigidbody2D));
        });
        Host.Run(0.55f);
        Assert.False(ninja.GetComponent<CircleCollider2D>().enabled);
        Assert.False(ninja.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.NotNull(GameObject.Find("Wood(Clone)"));
        var monkey = Troop("Monkey", 9, new Vector3(12, 0, 0));
        Assert.True(Host.RunUntil(() => ninja.GetComponent<TroopBehavior>().target, 2));
        Host.Step();
        Assert.True(ninja.GetComponent<CircleCollider2D>().enabled);
        Assert.True(ninja.GetComponentInChildren<SpriteRenderer>().enabled);
        Object.Destroy(ninja.gameObject);

        // The shield is a child TroopBehavior with 8 health that takes hits first. 5 damage leaves
        // the body at 10 and the shield at 3 with the clang playing; the next 5 breaks it, the
        // shield field becomes null, and the clip switches to Break.
        var knight = Spawn<ShieldedTroopBehavior>("Knight", 9, new Vector3(30, 0, 0), t =>
        {
            var shield = Host.Child(t.gameObject, "Shield", typeof(AudioSource), typeof(SpriteRenderer), typeof(TroopBehavior)).GetComponent<TroopBehavior>();
            shield.maxHealth = 8; shield.noResize = shield.dontSetSorting = true;
            var s = t.GetComponent<ShieldedTroopBehavior>();
            s.shield = shield; s.clang = new AudioClip(); s.shieldBreak = new AudioClip { name = "Break" };
            shield.GetComponent<AudioSource>().clip = s.clang;
        });
        var body = knight.GetComponent<TroopBehavior>();
        body.TakeDamage(5, monkey.gameObject);
        Host.Run(0.05f);
        Assert.Equal(10, body.health);
        Assert.Equal(3, knight.shield.health);
        Assert.True(knight.shield.GetComponent<AudioSource>().isPlaying);
        body.TakeDamage(5, monkey.gameObject);
        Host.Step();
        Assert.Null(knight.shield);
        Assert.Equal("Break", knight.transform.Find("Shield").GetComponent<AudioSource>().clip.name);
        Host.Step();
        Assert.False(body.noBlood);

        // The fireball passes the duck at −27 and hits the monkey at −24 for attack 4: 10 − 4 = 6,
        // leaving Sparks.
        var dragon = Spawn<DragonDuckBehavior>("Dragon", 8, new Vector3(-30, 0, 0), t =>
        {
            var fireball = Host.Prefab("Fireball", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(FireballBehavior));
            fireball.GetComponent<BoxCollider2D>().isTrigger = true;
            fireball.GetComponent<FireballBehavior>().speed = 10;
            fireball.GetComponent<FireballBehavior>().particles = Make.Effect("Sparks");
            t.GetComponent<DragonDuckBehavior>().fireball = fireball;
            t.GetComponent<DragonDuckBehavior>().firePoint = t.transform.Find("Sprite");
            t.attack = 4;
        });
        var friend = Troop("Duck", 8, new Vector3(-27, 0, 0));
        var target = Troop("Monkey", 9, new Vector3(-24, 0, 0));
        dragon.SendMessage("FireFireball");
        Host.Run(1);
        Assert.Equal(10, friend.health);
        Assert.Equal(6, target.health);
        Assert.NotNull(GameObject.Find("Sparks(Clone)"));

        var hammer = Host.Prefab("Hammer", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MechaConCloudHammerBehavior));
        hammer.GetComponent<BoxCollider2D>().isTrigger = true;
        hammer.GetComponent<MechaConCloudHammerBehavior>().damage = 2;
        var cloud = Spawn<MechaConCloudBehavior>("Cloud", 9, new Vector3(60, 0, 0), t => t.GetComponent<MechaConCloudBehavior>().hammerPrefab = hammer);
        cloud.hammerImage = cloud.transform;
        cloud.SendMessage("ThrowHammer");
        // The hammer is expected to leave at 10–13 units per second horizontally.
        var thrown = GameObject.Find("Hammer(Clone)").GetComponent<Rigidbody2D>();
        Assert.InRange(System.Math.Abs(thrown.velocity.x), 10, 13);
        // The hammer is placed on the ducks at 40, 44 and 48, then on the first again. Only the
        // first two lose its 2 damage (10 → 8), and its horizontal velocity ends near −3.
        var ducks = new[] { 40, 44, 48 }.Select(x => Troop("Duck", 8, new Vector3(x, 0, 0))).ToArray();
        foreach (var d in ducks.Concat(new[] { ducks[0] }))
        {
            thrown.transform.position = d.transform.position;
            Host.Run(0.3f);
        }
        Assert.Equal(new[] { 8f, 8f, 10f }, ducks.Select(d => d.health));
        Assert.Equal(-3, thrown.velocity.x, 1);

        var building = Spawn<BreakApartBehavior>("Building", 9, new Vector3(80, 0, 0), t =>
        {
            t.isBase = true;
            t.GetComponent<BreakApartBehavior>().breakableObjects = Enumerable.Range(0, 3).Select(i => Host.Child(t.gameObject, "Piece " + i, typeof(Rigidbody2D)).transform).ToArray();
            var kill = Host.Child(t.gameObject, "Killzone", typeof(BoxCollider2D));
            kill.tag = "Killzone";
            kill.SetActive(false);
            Host.Child(t.gameObject, "Fire Point 1");
            Host.Child(t.gameObject, "Fire Point 2");
        }, 100);
        // 100 health and three pieces. 30 damage frees piece 0; 60 in total frees piece 1 and
        // starts one Fire Constant; 100 frees piece 2, explodes, activates the Killzone and leaves
        // two fires.
        var parts = building.breakableObjects;
        var tB = building.GetComponent<TroopBehavior>();
        Host.Step();
        tB.TakeDamage(30, monkey.gameObject);
        Host.Step();
        Assert.Null(parts[0].parent);
        Assert.NotNull(parts[1].parent);
        tB.TakeDamage(30, monkey.gameObject);
        Host.Run(0.1f);
        Assert.Null(parts[1].parent);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Fire Constant(Clone)");
        tB.TakeDamage(40, monkey.gameObject);
        Host.Run(0.1f);
        Assert.Null(parts[2].parent);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.True(building.transform.Find("Killzone").gameObject.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Fire Constant(Clone)"));
    }

    /// <summary>
    /// Shared crane setup: a Dust particle child and an animator controller for the crane at its
    /// base.
    /// </summary>
    static void Crane(TroopBehavior t)
    {
        Host.Child(t.gameObject, "Dust", typeof(ParticleSystem));
        t.GetComponent<CraneBehavior>().craneAnimAtBase = new RuntimeAnimatorController();
    }

    [Fact]
    public void BossesSaveTheirDefeat()
    {
        Field();
        var crane = Spawn<CraneBehavior>("Crane", 9, Vector3.zero, Crane);
        var brute = Spawn<BruteBehavior>("Brute", 9, new Vector3(20, 0, 0), t => t.GetComponent<BruteBehavior>().smashParticles = Make.Effect("Smash"));
        var pirate = Spawn<PirateBossController>("Pirate Boss", 9, new Vector3(40, 0, 0), t =>
        {
            t.attackSound = new AudioClip { name = "Boom" };
            t.GetComponent<PirateBossController>().cannonExplosion = Make.Effect("Cannon Explosion");
            var points = Host.Child(t.gameObject, "Explosion Points");
            for (int i = 0; i < 4; i++) Host.Child(points, "Point " + i);
        });
        // The duck within reach gives the crane a target before its health is zeroed.
        Troop("Duck", 8, new Vector3(-1.5f, 0, 0));
        Assert.True(Host.RunUntil(() => crane.GetComponent<TroopBehavior>().target, 1));
        foreach (var boss in new Component[] { crane, brute, pirate })
        {
            boss.GetComponent<TroopBehavior>().noKnockback = true;
            boss.GetComponent<TroopBehavior>().health = 0;
        }
        Host.Run(2.2f);
        // Between them the three bosses are expected to write Area 1 Boss 1, Area 2 Boss 2 and
        // Area 4 Boss 4. The crane's animator also stops, the pirate sinks at −2, and 2–4 cannon
        // explosions appear.
        Assert.Equal(1, PlayerPrefs.GetInt("Area 1 Boss"));
        Assert.Equal(0, crane.GetComponent<Animator>().speed);
        Assert.Equal(2, PlayerPrefs.GetInt("Area 2 Boss"));
        Assert.Equal(4, PlayerPrefs.GetInt("Area 4 Boss"));
        Assert.Equal(-2, pirate.GetComponent<Rigidbody2D>().velocity.y);
        Assert.InRange(Object.FindObjectsOfType<Transform>().Count(t => t.name == "Cannon Explosion(Clone)"), 2, 4);
    }

    [Fact]
    public void BossAttacks()
    {
        Field();
        new GameObject("HoldPos").transform.position = new Vector3(0, 5, 0);
        new GameObject("Crane_UpperArm");
        var crane = Spawn<CraneBehavior>("Crane", 9, Vector3.zero, Crane);
        var grabbed = Troop("Duck", 8, new Vector3(-1.5f, 0, 0));
        var gone = Troop("Duck", 8, new Vector3(-1, 0, 0));
        Assert.True(Host.RunUntil(() => crane.GetComponent<TroopBehavior>().target, 1));
        // After the crane finds a target, the nearer duck is destroyed. On attack the crane grabs
        // the duck at −1.5 under Crane_UpperArm, flings it at over 100 units per second after 0.4
        // s, and it is gone 2 s later.
        Object.Destroy(gone.gameObject);
        Host.Step();
        crane.GetComponent<TroopBehavior>().isAttacking = true;
        Host.Step();
        Assert.Equal("Crane_UpperArm", grabbed.transform.parent.name);
        Host.Run(0.4f);
        Assert.Null(grabbed.transform.parent);
        Assert.True(grabbed.GetComponent<Rigidbody2D>().velocity.x > 100);
        Host.Run(2);
        Assert.Null(GameObject.Find("Duck(Clone)"));

        var brute = Spawn<BruteBehavior>("Brute", 9, new Vector3(30, 0, 0), t => t.GetComponent<BruteBehavior>().smashParticles = Make.Effect("Smash"));
        brute.smashDmg = 3;
        // A zero countdown and a forced Smash state make a smash of 3 reach the duck 70 units
        // away: 10 → 7, and it is thrown upward.
        brute.countdown = 0;
        var near = Troop("Duck", 8, new Vector3(100, 0, 0));
        Host.SetState(brute.GetComponent<Animator>(), "Smash", "smash");
        Host.Run(0.7f);
        Assert.Equal(7, near.health);
        Assert.True(near.GetComponent<Rigidbody2D>().velocity.y > 4);

        var pirate = Spawn<PirateBossController>("Pirate Boss", 9, new Vector3(60, 0, 0));
        // A duck one unit from the pirate boss is expected to be disabled, launched at speed 50
        // and removed within about 5 s.
        var sailor = Troop("Duck", 8, new Vector3(59, 0, 0));
        Host.Step();
        Assert.False(sailor.enabled);
        Assert.Equal(50, sailor.GetComponent<Rigidbody2D>().velocity.magnitude, 0);
        Host.Run(5.1f);
        Assert.Null(sailor ? sailor : null);

        var cowbo = Spawn<CowboLargoBehavior>("Cowbo Largo", 9, new Vector3(-60, 0, 0));
        var close = Troop("Duck", 8, new Vector3(-57, 0, 0));
        var far = Troop("Duck", 8, new Vector3(-50, 0, 0));
        // KnockbackEnemies lifts the duck 3 units away but not the one 10 units away.
        cowbo.SendMessage("KnockbackEnemies");
        Host.Step();
        Assert.True(close.GetComponent<Rigidbody2D>().velocity.y > 4);
        Assert.True(far.GetComponent<Rigidbody2D>().velocity.y < 1);
        cowbo.barrelSpot = cowbo.transform;
        cowbo.barrelPrefab = Host.Prefab("Barrel", typeof(Animator), typeof(Rigidbody2D));
        cowbo.SendMessage("SpawnBarrel");
        var thrown = GameObject.Find("Barrel(Clone)").GetComponent<Rigidbody2D>().velocity;
        cowbo.SendMessage("KickBarrel");
        Assert.NotEqual(thrown, GameObject.Find("Barrel(Clone)").GetComponent<Rigidbody2D>().velocity);
        // Zoom is run with a TouchControlCamera on the main camera. After 5 s time is back to
        // normal speed and the orthographic size is 18.
        Camera.main.gameObject.AddComponent<TouchControlCamera>();
        brute.GetComponent<TroopBehavior>().speed = 0;
        brute.SendMessage("Zoom");
        Host.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(18f, Camera.main.orthographicSize);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MoreSpecialTroops()
    {
        Field();
        var rider = Troop("Cowbo", 9, new Vector3(-200, 0, 0));
        new GameObject("Stable Doors");
        var horse = Spawn<TroopBehavior>("Horse", 9, new Vector3(-200, 0, 0), t =>
        {
            t.noKnockback = true;
            t.gameObject.AddComponent<MountedHorseBehavior>().cowbo = rider;
            Host.Child(t.transform.Find("Sprite").gameObject, "Pivot");
        });
        Host.Step();
        Object.Destroy(rider.gameObject);
        Host.Step();
        // With its rider destroyed, the horse's death is expected to clear noKnockback.
        horse.health = 0;
        Host.Run(0.1f);
        Assert.False(horse.noKnockback);

        var miner = Spawn<MinerDuckBehavior>("Miner", 8, Vector3.zero, t => { t.gameObject.AddComponent<BoxCollider2D>(); Host.Child(t.gameObject, "Square"); });
        Host.Step();
        // The miner's collider starts off. With a monkey 6 units ahead it emerges within 5 s, its
        // collider turns on, and Square hides about a second later.
        Assert.False(miner.GetComponent<BoxCollider2D>().enabled);
        Troop("Monkey", 9, new Vector3(6, 0, 0));
        Assert.True(Host.RunUntil(() => miner.GetComponent<Animator>().GetBool("emerge"), 5));
        Assert.True(miner.GetComponent<BoxCollider2D>().enabled);
        Host.Run(1.1f);
        Assert.False(miner.transform.Find("Square").gameObject.activeSelf);

        Spawn<BomberDuckBehavior>("Bomber", 8, new Vector3(20, 0, 0), t => { t.tag = "Bomber Powerup"; t.GetComponent<BomberDuckBehavior>().explosion = Make.Effect("Boom"); t.GetComponent<BomberDuckBehavior>().explosionSound = new AudioClip(); });
        var victim = Troop("Monkey", 9, new Vector3(21, 0, 0));
        Host.Run(0.6f);
        // The bomber blows up at the adjacent monkey, killing it and removing itself.
        Assert.True(victim.health <= 0);
        Assert.Null(GameObject.FindGameObjectWithTag("Bomber Powerup"));

        var sage = Spawn<SageDuckBehavopr>("Sage", 8, new Vector3(40, 0, 0));
        Troop("Weak", 9, new Vector3(41, 0, 0));
        var strong = Spawn<TroopBehavior>("Strong", 9, new Vector3(41.2f, 0, 0), t => t.attack = 50);
        Host.Run(0.5f);
        // The sage picks the enemy with attack 50 at 41.2 over the default one nearer at 41.
        Assert.Equal(strong.gameObject, sage.GetComponent<TroopBehavior>().target);

        var soldier = Spawn<SoldierGrenadeBehavior>("Soldier", 9, new Vector3(60, 0, 0), t =>
        {
            Host.Child(t.gameObject, "Grenade Point");
            t.GetComponent<SoldierGrenadeBehavior>().grenade = Host.Prefab("Grenade", typeof(Rigidbody2D));
        });
        soldier.GetComponent<TroopBehavior>().isAttacking = true;
        Host.Run(1.1f);
        // While attacking, the soldier throws three grenades in 1.1 s; the airship below drops
        // three bombs in 2.1 s.
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody2D>().Count(r => r.name == "Grenade(Clone)"));

        var airship = Spawn<BombAirshipBehavior>("Airship", 9, new Vector3(80, 0, 0), t => t.GetComponent<BombAirshipBehavior>().bomb = Make.Effect("Air Bomb"));
        airship.GetComponent<TroopBehavior>().isAttacking = true;
        Host.Run(2.1f);
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(x => x.name == "Air Bomb(Clone)"));

        var duck = Troop("Duck", 8, new Vector3(100, 0, 0));
        Spawn<CowboLargoBehavior>("Cowbo Largo", 9, new Vector3(102, 0, 0));
        var barrel = new GameObject("Barrel", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BarrelController));
        barrel.GetComponent<CircleCollider2D>().isTrigger = true;
        barrel.transform.position = new Vector3(100, 0, 0);
        Host.Run(0.3f);
        // A trigger barrel at the duck's position takes the duck from 10 to 5 within 0.3 s.
        Assert.Equal(5, duck.health, 0);

        var mecha = Spawn<MechaConstructionBaseBehavior>("MechaCon Base", 9, new Vector3(140, 0, 0), t => { t.isBase = true; Host.Child(t.gameObject, "Base Collider"); });
        mecha.GetComponent<TroopBehavior>().health = 0;
        Host.Run(0.1f);
        // When the MechaCon base dies it moves right at about 14 units per second.
        Assert.Equal(14, mecha.GetComponent<Rigidbody2D>().velocity.x, 1);

        Spawn<CannonBehavior>("Cannon", 8, new Vector3(160, 0, 0), t =>
        {
            t.GetComponent<CannonBehavior>().projectile = Host.Prefab("Ball", typeof(Rigidbody2D));
            t.GetComponent<CannonBehavior>().force = 500;
            t.GetComponent<CannonBehavior>().rotationZ = 30;
        });
        Troop("Monkey", 9, new Vector3(162, 0, 0));
        Assert.True(Host.RunUntil(() => GameObject.Find("Ball(Clone)"), 2));
        // With force 500 at rotation 30, the ball fired at the monkey 2 units ahead rises at about
        // 5.
        Assert.Equal(5, GameObject.Find("Ball(Clone)").GetComponent<Rigidbody2D>().velocity.y, 1);

        PlayerPrefs.SetInt("lG0", 1);
        // With lG0 set, a duck made with 300 health starts with maxHealth 600.
        Assert.Equal(600, Troop("Duck", 8, new Vector3(180, 0, 0), 300).maxHealth);
        Assert.Empty(Host.Errors);
    }
}
