/*
 * Plays the two minigames through their managers. QuackyDuck builds the scene, and Play starts a
 * run with a tap. Play waits until a set number of pipe clones exist, then swaps the pipe prefab
 * for a wall so that the next obstacle kills the duck. The test then checks the score, the high
 * score text and the stored pref. Goose Hunt is built inline and checks that the crosshair follows
 * taps and that a bullet flies and draws its trail.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class MinigameTests
{
    /// <summary>
    /// Each mover is kinematic and moves left at speed 4. Cloud and ground get their own trigger on
    /// layer 31. Each pipe y adds a 1x12 collider child.
    /// </summary>
    static GameObject Mover(string name, bool ownCollider, params float[] pipeYs)
    {
        var m = Host.Prefab(name, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(QuackyDuckMoveLeft));
        m.GetComponent<Rigidbody2D>().isKinematic = true;
        m.GetComponent<QuackyDuckMoveLeft>().speed = 4;
        if (ownCollider) { m.AddComponent<BoxCollider2D>().isTrigger = true; m.layer = 31; }
        foreach (float y in pipeYs)
        {
            var pipe = Host.Child(m, "Pipe " + y, typeof(BoxCollider2D));
            pipe.transform.localPosition = new Vector3(0, y, 0);
            pipe.GetComponent<BoxCollider2D>().size = new Vector2(1, 12);
        }
        return m;
    }

    static void QuackyDuck()
    {
        Make.Core(Make.Troop("Duck", 1));
        Camera.main.gameObject.AddComponent<CameraShake>();
        var manager = Make.Object<QuackyDuckManager>("Quacky Duck Manager");
        manager.pipeSpawnCooldown = 1;
        manager.groundSpawnDelay = 3;
        manager.cloudSprites = new[] { Make.Sprite("Cloud") };
        manager.pointsText = Make.Object<TextMesh>("Points");
        // Pipes at 9 and -9 span y 3 to 15 and -15 to -3, leaving an open gap from -3 to 3.
        manager.pipe = Mover("Pipe", false, 9, -9);
        manager.cloudPrefab = Mover("Cloud", true);
        manager.groundPrefab = Mover("Ground", true);
        var duck = Make.Object<QuackyDuckPlayerController>("Quacky");
        duck.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        duck.gameObject.AddComponent<CircleCollider2D>();
        duck.gameObject.AddComponent<Animator>();
        duck.jumpHeight = 3;
        Host.Child(duck.gameObject, "Wing", typeof(Animator));
        duck.gameOverBoard = Host.Prefab("Game Over");
        duck.gameOverBoard.tag = "Quacky Duck Finish";
        Make.Text(duck.gameOverBoard, "Highscore Text");
    }

    // Flaps once, lets the given number of open pipes pass and flies into the next one.
    static QuackyDuckManager Play(int pipes)
    {
        Host.Reset();
        Host.Scene("Quacky Duck", QuackyDuck);
        PlayerPrefs.SetInt("Started", 1);
        // The stored best is 0 for the two-pipe run, so a score of 2 is a new high score. It is 10
        // otherwise, so a run scoring 0 leaves it unchanged.
        PlayerPrefs.SetInt("Quacky Duck", pipes == 2 ? 0 : 10);
        Host.Open("Quacky Duck");
        Host.Step();
        var manager = Make.Find<QuackyDuckManager>();
        var duck = Make.Find<QuackyDuckPlayerController>();
        // One part at y 0 spans -6 to 6 and closes the gap.
        var wall = Mover("Wall", false, 0);
        // With 0 pipes the wall replaces the pipe before anything spawns, so the first obstacle
        // kills the duck.
        if (pipes == 0) manager.pipe = wall;
        Host.Tap(duck.transform.position);
        Assert.True(manager.isSpawning);
        Assert.False(duck.GetComponent<Rigidbody2D>().isKinematic);
        // A tap starts spawning, makes the body dynamic and sets the upward speed to jumpHeight,
        // which is 3.
        Assert.Equal(3, duck.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(duck.GetComponent<Animator>().GetBool("start"));
        duck.GetComponent<Rigidbody2D>().velocity = Vector2.zero; // gravity's part
        Host.RunUntil(() => Object.FindObjectsOfType<QuackyDuckMoveLeft>().Count(m => m.name == "Pipe(Clone)") == pipes, 3);
        // Every spawn from here on is a wall.
        manager.pipe = wall;
        Host.RunUntil(() => duck.isDead, 8);
        return manager;
    }

    [Fact]
    public void QuackyDuckScoresPassedPipesUntilItHitsOne()
    {
        var manager = Play(2);
        Assert.Equal(2, manager.points);
        Assert.Equal("2", manager.pointsText.text);
        Assert.False(manager.isSpawning);
        Assert.All(Object.FindObjectsOfType<QuackyDuckMoveLeft>(), m => Assert.Equal(0, m.speed));
        // After death, the score shows 2, spawning stops, every mover has speed 0 and every 2D box
        // collider is disabled.
        Assert.All(Object.FindObjectsOfType<BoxCollider2D>(), b => Assert.False(b.enabled));
        Assert.Contains(Object.FindObjectsOfType<QuackyDuckMoveLeft>(), m => m.name == "Cloud(Clone)" && m.GetComponent<SpriteRenderer>().sprite.name == "Cloud");
        Assert.Contains(Object.FindObjectsOfType<QuackyDuckMoveLeft>(), m => m.name == "Ground(Clone)");
        Host.Run(1);
        // The high score text appears after a further second.
        Assert.Equal("NEW HIGH SCORE!", GameObject.Find("Highscore Text").GetComponent<Text>().text);
        Assert.Equal(2, PlayerPrefs.GetInt("Quacky Duck"));
        Assert.Empty(Host.Errors);

        manager = Play(0);
        Assert.Equal(0, manager.points);
        Host.Run(2);
        // A score of 0 shows the stored best and leaves the pref at 10.
        Assert.Equal("HIGH SCORE: 10", GameObject.Find("Highscore Text").GetComponent<Text>().text);
        Assert.Equal(10, PlayerPrefs.GetInt("Quacky Duck"));
    }

    [Fact]
    public void GooseHuntCrosshairFollowsTapsAndBulletsFly()
    {
        Host.Reset();
        Make.Camera();
        var manager = Make.Object<GooseHuntManager>("Goose Hunt");
        manager.crosshair = new GameObject("Crosshair");
        var bullet = Make.Object<GooseHuntBulletController>("Bullet");
        bullet.gameObject.AddComponent<Rigidbody>();
        bullet.gameObject.AddComponent<LineRenderer>();
        foreach (var point in new[] { new Vector3(2, 3, 0), new Vector3(-4, -1, 0) })
        {
            Host.Tap(point);
            // Each tap puts the crosshair on the tapped world point, within 0.01.
            Assert.True(Vector3.Distance(point, manager.crosshair.transform.position) < 0.01f);
        }
        // The bullet moves at 20 along z.
        Assert.Equal(20, bullet.GetComponent<Rigidbody>().velocity.z);
        Vector3 start = bullet.transform.position;
        Host.Run(0.1f);
        // 0.1 seconds at 20 per second covers about 2 units, and the test requires more than 1.
        Assert.True(Vector3.Distance(bullet.transform.position, start) > 1);
        Assert.Equal(bullet.transform.forward, (bullet.transform.position - start).normalized);
        Assert.Equal(bullet.transform.position, bullet.GetComponent<LineRenderer>().GetPosition(0));
        // The trail runs from the bullet to one unit behind it on z.
        Assert.Equal(bullet.transform.position - new Vector3(0, 0, 1), bullet.GetComponent<LineRenderer>().GetPosition(1));
    }
}
