/*
 * Tests the final level's scripted ending, the quicktime slowdown, the flipping background and the
 * credits. Each test builds its objects in code with the Make and Host helpers, then drives
 * frames, time and input. FinalLevel is registered as the "Level 25" builder, and Boss adds a
 * separate boss clone. The first test runs dialogue, mech spawn, boss death, rocket, base and
 * black bars as one sequence, so each later step relies on the state the earlier ones leave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class FinalTests
{
    /// <summary>
    /// Builds the "Level 25" scene: one duck in the core, a two-line dialogue, the two canvases the
    /// ending toggles, the level manager with its Animator and black bars, and an enemy base at x =
    /// 30 with health 500, tagged "Enemy Base", whose health DestroyBase is expected to drive to
    /// zero or below.
    /// </summary>
    static void FinalLevel()
    {
        Make.Core(Make.Troop("Duck", 1));
        var dialogue = Make.Object<FinalDialogueController>("Dialogue");
        dialogue.textbox = Make.Text(dialogue.gameObject, "Box", "x");
        dialogue.ducks = Make.Object<Image>("Ducks", dialogue.gameObject);
        dialogue.Harry = Make.Object<Image>("Harry", dialogue.gameObject);
        // The revealed sprite is 500 by 400; after the reveal line the Harry image is expected at
        // (100, 80), one fifth of each side.
        dialogue.HarryRevealed = Make.Sprite("Harry Revealed", 500, 400);
        dialogue.mech = Make.Effect("Mech");
        // Line one hides the ducks, sets font size 40 and reveals Harry. Line two shows the ducks
        // with newLine false, and is expected to be appended to line one as "Hi, ducks. Go!".
        dialogue.dialogues = new[]
        {
            new FinalDialogueController.Dialogue { text = "Hi, ducks.", ducks = false, fontSize = 40, reveal = true },
            new FinalDialogueController.Dialogue { text = "Go!", ducks = true, newLine = false },
        };
        // Both canvases start off: the duck selection one should turn on when the dialogue ends,
        // and the plain "Canvas" should be gone once the boss dies.
        Make.Object<Canvas>("Canvas").enabled = false;
        Make.Object<DuckSelectionController>("Duck Selection").gameObject.AddComponent<Canvas>().enabled = false;

        var manager = Make.Object<FinalLevelManager>("Final Level");
        manager.gameObject.AddComponent<Animator>();
        var bars = Make.Object<Canvas>("Bars");
        manager.topBar = (RectTransform)Host.Child(bars.gameObject, "Top").transform;
        manager.bottomBar = (RectTransform)Host.Child(bars.gameObject, "Bottom").transform;
        new GameObject("Hairy The Goose").transform.position = new Vector3(0, 20, 0);
        Level.Base("Enemy Base", 9, new Vector3(30, 0, 0), 500).tag = "Enemy Base";
    }

    /// <summary>
    /// Builds the boss (troop number 101, health 100, no knockback) with nested Bottom and Top
    /// bodies holding a rocket holster, a plate and a dormant "Rocket 3" with its Animator off and
    /// Flame inactive, and returns a clone at the origin. The boss's death is expected to hide the
    /// plate, fling the bodies up and detach the rocket.
    /// </summary>
    static TroopBehavior Boss()
    {
        var boss = Make.Troop("Final Boss", 101, 9, 100);
        boss.noKnockback = true;
        var holster = Host.Child(Host.Child(Host.Child(boss.transform.Find("Sprite").gameObject, "Bottom", typeof(Rigidbody2D)), "Top", typeof(Rigidbody2D)), "Rocket Holster");
        Host.Child(holster, "Plate", typeof(SpriteRenderer));
        var rocket = Host.Child(holster, "Rocket 3", typeof(Animator));
        rocket.GetComponent<Animator>().enabled = false;
        Host.Child(rocket, "Flame").SetActive(false);
        return Object.Instantiate(boss.gameObject, Vector3.zero, Quaternion.identity).GetComponent<TroopBehavior>();
    }

    [Fact]
    public void DialogueTypesThroughThenTheBossFallsToTheRocket()
    {
        Host.Reset();
        Host.Scene("Level 25", FinalLevel);
        PlayerPrefs.SetInt("Started", 1);
        Host.Open("Level 25");
        Host.Step();
        var d = Make.Find<FinalDialogueController>();
        Assert.Equal("", d.textbox.text);
        Assert.False(d.ducks.enabled || d.Harry.enabled);

        d.SendMessage("NextText");
        Assert.True(d.Harry.enabled);
        Assert.Equal(40, d.textbox.fontSize);
        Assert.Equal(new Vector2(100, 80), ((RectTransform)d.Harry.transform).sizeDelta);
        // Text types out over time: one character after a frame, "Hi," after 0.2 s more, and the
        // whole line after another second.
        Host.Step();
        Assert.Equal("H", d.textbox.text);
        Host.Run(0.2f);
        Assert.Equal("Hi,", d.textbox.text);
        Host.Run(1);
        Assert.Equal("Hi, ducks.", d.textbox.text);
        d.SendMessage("NextText");
        Assert.True(d.ducks.enabled && !d.Harry.enabled);
        // Holding Space is expected to run time at 60 while typing; the final NextText and
        // FastForward leave timeScale back at 1.
        Host.KeyDown(KeyCode.Space);
        Host.Step();
        Assert.Equal(60, Time.timeScale);
        Host.Run(0.1f);
        Host.KeyUp(KeyCode.Space);
        Assert.Equal("Hi, ducks. Go!", d.textbox.text);
        // NextText past the last line ends the dialogue: the controller disables itself and the
        // duck selection canvas turns on.
        d.SendMessage("NextText");
        d.FastForward();
        Host.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(d.enabled);
        Assert.True(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);
        d.SendMessage("SpawnMechs");
        Assert.Equal(new Vector3(0, -5, 0), GameObject.Find("Mech(Clone)").transform.position);

        var boss = Boss();
        // A duck far from the boss, at x = -20, is still expected to die one frame after the
        // boss's health is set to 0.
        var duck = Object.Instantiate(Make.Troop("Duck", 1).gameObject, new Vector3(-20, 0, 0), Quaternion.identity).GetComponent<TroopBehavior>();
        boss.health = 0;
        Host.Step();
        Assert.True(Make.Find<FinalLevelManager>().GetComponent<Animator>().GetBool("exploded"));
        Assert.Null(GameObject.Find("Canvas"));
        Assert.True(duck.health <= 0);
        Assert.False(boss.GetComponentsInChildren<SpriteRenderer>().Single(s => s.name == "Plate").enabled);
        // Skip(1) leaves out the first Rigidbody2D in hierarchy order, so every later body must be
        // moving up faster than 5.
        Assert.True(boss.GetComponentsInChildren<Rigidbody2D>().Skip(1).All(r => r.velocity.y > 5));
        // The rocket is unparented at once and destroyed within a second, leaving an Explosion
        // clone behind.
        var rocket = Make.Find<FinalLevelManager>().rocket;
        Assert.Null(rocket.transform.parent);
        Host.Run(1);
        Assert.Null(Make.Find<FinalLevelManager>().rocket);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));

        Make.Find<FinalLevelManager>().SendMessage("DestroyBase");
        Assert.True(Level.Troop("Enemy Base").health <= 0);
        // Five seconds after MoveBlackBars the top bar sits near y = 700 and the Bars canvas is
        // off.
        Make.Find<FinalLevelManager>().SendMessage("MoveBlackBars");
        Host.Run(5);
        Assert.InRange(Make.Find<FinalLevelManager>().topBar.localPosition.y, 699, 700);
        Assert.False(GameObject.Find("Bars").GetComponent<Canvas>().enabled);
    }

    /// <summary>
    /// Two targets sit at x = -100 and 100; SlowDown is expected to bring both timeScale and the
    /// music pitch to 0 within 2.5 s, and a press at (960, 540) removes neither.
    /// </summary>
    [Fact]
    public void QuicktimeSlowsTimeUntilTappedOrSwiped()
    {
        Host.Reset();
        Make.Camera();
        var music = Make.Object<AudioSource>("Music");
        var qt = Make.Object<QuicktimeController>("Quicktime");
        qt.targetsParent = new GameObject("Targets");
        foreach (float x in new[] { -100f, 100f })
        {
            var t = Make.Object<Image>("Target " + x, qt.targetsParent);
            t.transform.position = new Vector3(x, 0, 0);
            qt.targets.Add(t.gameObject);
        }
        qt.SendMessage("SlowDown");
        Host.Run(2.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, music.pitch);

        Host.MouseDown(new Vector2(960, 540));
        Host.Step();
        Assert.Equal(2, qt.targets.Count);
        // With orthographicSize 200, taps at x = 90 and -90 land near the targets at 100 and -100.
        // Each tap hides its target, and clearing both restores timeScale 1.
        Camera.main.orthographicSize = 200;
        Host.Tap(new Vector3(90, 0, 0));
        Assert.False(GameObject.Find("Target 100").GetComponent<Image>().enabled);
        Host.Tap(new Vector3(-90, 0, 0));
        Host.Step();
        Assert.Empty(qt.targets);
        Assert.Equal(1, Time.timeScale);

        // With slowTime 0.3, timeScale is expected at 1 - 0.3 = 0.7 after 0.05 s.
        qt.slowTime = 0.3f;
        Host.Run(0.05f);
        Assert.Equal(0.7f, Time.timeScale, 3);
        // After QTEvent(90), an upward drag of 150 px and a downward drag leave the slowdown on.
        // An upward drag of 300 px (200 to 500) restores timeScale 1, clears shouldSlowDown and, a
        // frame later, restores the music pitch.
        qt.SendMessage("QTEvent", 90);
        Host.Drag(new Vector2(500, 200), new Vector2(500, 350));
        Assert.Equal(0.7f, Time.timeScale, 3);
        Host.Drag(new Vector2(500, 400), new Vector2(500, 100));
        Assert.Equal(0.7f, Time.timeScale, 3);
        Host.Drag(new Vector2(500, 200), new Vector2(500, 500));
        Assert.Equal(1, Time.timeScale);
        Assert.False(qt.shouldSlowDown);
        Host.Step();
        Assert.Equal(1, music.pitch);
    }

    [Fact]
    public void BackgroundFlipsNowAndThen()
    {
        Host.Reset();
        // The background should turn about y within 8.1 s, keep the new facing for at least 3.9 s,
        // and turn again within 4.2 s after that. The second gap therefore falls between 3.9 and
        // 8.1 s.
        var background = new GameObject("Background", typeof(FinalBackgroundBehavior)).transform;
        Host.Step();
        float facing = background.eulerAngles.y;
        Assert.True(Host.RunUntil(() => background.eulerAngles.y != facing, 8.1f));
        facing = background.eulerAngles.y;
        Host.Run(3.9f);
        Assert.Equal(facing, background.eulerAngles.y);
        Assert.True(Host.RunUntil(() => background.eulerAngles.y != facing, 4.2f));
    }

    [Fact]
    public void CreditsScrollThenOfferTheWayOut()
    {
        Host.Reset();
        var credits = Make.Object<CreditsManager>("Credits");
        // With congratsTime 2 and creditTime 3, the list is still at 0 at 1.9 s and has scrolled
        // 400 to 500 by 2.9 s, with the leave button hidden. At 5.1 s the list is near 750 and the
        // button is shown.
        credits.congratsTime = 2;
        credits.creditTime = 3;
        credits.scroll = (RectTransform)new GameObject("List").transform;
        credits.leave = new GameObject("Leave Button");
        credits.leave.SetActive(false);
        Host.Run(1.9f);
        Assert.Equal(0, credits.scroll.localPosition.y);
        Host.Run(1);
        Assert.InRange(credits.scroll.localPosition.y, 400, 500);
        Assert.False(credits.leave.activeSelf);
        Host.Run(2.2f);
        Assert.InRange(credits.scroll.localPosition.y, 750, 760);
        Assert.True(credits.leave.activeSelf);
    }
}
