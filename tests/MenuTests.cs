/*
 * Exercises the menu scenes. The tests cover buttons that change scene through a single
 * transition, splash skipping and the escape key, the title screen's falling ducks and area
 * swipes, level selection locks, stars and pages, and the mute and click sounds. Each test calls
 * Started, registers scene builders with Host.Scene, opens a scene and advances frames with Step,
 * Run or RunUntil. Results are read through PlayerPrefs keys and through objects found by name or
 * type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static void Started()
    {
        // Every test starts from Host.Reset, and the two prefs are written after the reset.
        Host.Reset();
        PlayerPrefs.SetInt("Started", 1);
        PlayerPrefs.SetInt("Sound", 1);
    }

    [Fact]
    public void MenuButtonsGoThroughOneTransitionToTheirScene()
    {
        Started();
        Make.Scenes("Title Screen", "Level 25", "Credits");
        Host.Scene("Shop", () => { Make.Core(Make.Troop("Duck", 1)); Make.Button("Buy Button"); });
        Host.Open("Title Screen");
        Host.Step();
        // The pref is set after the first step, so its later value of 0 shows that going to the
        // shop cleared it.
        PlayerPrefs.SetInt("New Ducks", 1);

        Make.Find<ButtonManager>().GoToShop();
        // A second GoToShop right after the first must not start another transition, so exactly
        // one TransitionController exists.
        Make.Find<ButtonManager>().GoToShop();
        Assert.Single(Object.FindObjectsOfType<TransitionController>());
        Assert.True(Make.Arrive("Shop"));
        Assert.Equal(0, PlayerPrefs.GetInt("New Ducks"));
        // Arriving in the shop attached ButtonSound to a button the scene builder made without
        // one.
        Assert.NotNull(GameObject.Find("Buy Button").GetComponent<ButtonSound>());

        Host.Open("Level 25");
        Host.Step();
        PlayerPrefs.SetInt("L25", 1);
        // With L25 set, leaving Level 25 for level selection lands in Credits.
        Make.Find<ButtonManager>().GoToLevelSelection();
        Assert.True(Make.Arrive("Credits"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SplashReplayAndEscape()
    {
        Started();
        Make.Scenes("Title Screen", "Level 3");
        Host.Scene("Splash", () => new GameObject("Splash", typeof(Animator), typeof(SplashManager)));
        Host.Open("Splash");
        Host.MouseDown(new Vector2(10, 10));
        Host.Step();
        // A mouse press on the splash sets the Animator's skip bool.
        Assert.True(GameObject.Find("Splash").GetComponent<Animator>().GetBool("skip"));
        Time.timeScale = 0;
        GameObject.Find("Splash").SendMessage("GoToMenu");
        // timeScale is set to 0 before GoToMenu, and arriving at Title Screen shows it back at 1.
        Assert.True(Make.Arrive("Title Screen"));
        Assert.Equal(1, Time.timeScale);

        Host.Press(KeyCode.Escape);
        // On the title screen, Escape quits.
        Assert.True(Host.HasQuit);

        Host.Open("Level 3");
        Host.Step();
        Make.Button("Leave Button");
        Time.timeScale = 0.5f;
        Make.Find<ButtonManager>().ReplayLevel();
        // ReplayLevel restores timeScale to 1 at once, before the transition arrives.
        Assert.Equal(1, Time.timeScale);
        Assert.True(Make.Arrive("Level 3"));

        Host.Step();
        Make.Button("Leave Button");
        // Inside a level, Escape returns to Title Screen instead of quitting.
        Host.Press(KeyCode.Escape);
        Assert.True(Make.Arrive("Title Screen"));
    }

    static void Title()
    {
        // Three troops numbered 1 to 3.
        Make.Core(Make.Troop("Duck", 1), Make.Troop("Ninja Duck", 2), Make.Troop("Dragon Duck", 3));
        new GameObject("Spawner", typeof(TitleScreenSpawner));
        // The pages sit 20 units apart, at x 0, 20, 40 and 60.
        for (int i = 0; i < 4; i++) new GameObject("Page " + i).transform.position = new Vector3(i * 20, 0, 0);
        new GameObject("Area View", typeof(SwipeController));
    }

    [Fact]
    public void TitleDropsOnlyBoughtDucksAndSwipesAreas()
    {
        Started();
        PlayerPrefs.SetInt("T1", 1);
        PlayerPrefs.SetInt("T2", 3);
        PlayerPrefs.SetInt("T3", 6);
        // With T3 at 6 the test expects no Dragon Duck, and once T1 and T2 are also 6, no troop
        // sprites remain 9.1 seconds later. Area 2 selects the page at x 40.
        PlayerPrefs.SetInt("Area", 2);
        Host.Scene("Title Screen", Title);
        Host.Open("Title Screen");
        Host.Run(1);

        // Troop sprites are the ones on the Troops sorting layer. There must be 8 to 11 after 1
        // second and 85 to 92 after 10.
        var ducks = Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.sortingLayerName == "Troops").ToList();
        Assert.InRange(ducks.Count, 8, 11);
        Assert.All(ducks, d => Assert.Contains(d.sprite.name, new[] { "Duck", "Ninja Duck" }));
        Assert.Contains(ducks, d => d.sprite.name == "Ninja Duck");
        Host.Run(9);
        Assert.InRange(Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.sortingLayerName == "Troops"), 85, 92);

        var view = GameObject.Find("Area View").transform;
        Assert.Equal(40, view.position.x, 1);
        Assert.Equal(2, PlayerPrefs.GetInt("Area"));
        // A 200-pixel drag to the left moves to area 3, and after 3 seconds the view rests at x
        // 60.
        Host.Drag(new Vector2(900, 500), new Vector2(700, 500));
        Host.Run(3);
        Assert.Equal(3, PlayerPrefs.GetInt("Area"));
        Assert.Equal(60, view.position.x, 0);
        Host.Drag(new Vector2(900, 500), new Vector2(700, 500));
        // Page 3 is the last of the four, so another drag leaves Area at 3.
        Assert.Equal(3, PlayerPrefs.GetInt("Area"));

        PlayerPrefs.SetInt("T1", 6);
        PlayerPrefs.SetInt("T2", 6);
        Host.Run(9.1f);
        Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), s => s.sortingLayerName == "Troops");
    }

    // The "Play!" scene: levels 1 to 5 on a page, the world's star and the page dots.
    static void Play()
    {
        Make.Core(Make.Troop("Duck", 1));
        var page = new GameObject("Page Levels");
        Host.Child(page, "Image", typeof(Image));
        var levels = Host.Child(page, "Levels", typeof(Animator));
        for (int n = 1; n <= 5; n++)
        {
            // x = n*2 - 6 places levels 1 to 5 at -4, -2, 0, 2 and 4.
            var b = Make.Button("Level " + n, levels, new Vector3(n * 2 - 6, 0, 0));
            // Layer 5 is the engine's built-in UI layer.
            b.gameObject.layer = 5;
            var l = b.gameObject.AddComponent<LevelSelections>();
            l.levelNum = n;
            // Level 2 carries 200, which the test reads back from Duck Bux after starting that
            // level.
            l.DuckBucks = 100 * n;
            l.viewmaster = Host.Prefab("Viewmaster");
            l.viewmaster.tag = "Viewmaster";
            // Lock starts disabled, and a level that is still locked must show it enabled after
            // the first step.
            Host.Child(b.gameObject, "Lock", typeof(Image)).GetComponent<Image>().enabled = false;
            Make.Text(b.gameObject, "Number", n.ToString());
            Host.Child(b.gameObject, "Ribbon", typeof(Image));
            Host.Child(b.gameObject, "Star", typeof(Image));
        }
        // The world star starts inactive. It must become active once every level's S pref is 1.
        Host.Child(new GameObject("1LI_Park"), "Star").SetActive(false);
        new GameObject("new ducks", typeof(Image)).GetComponent<Image>().enabled = false;
        var selector = new GameObject("Level Selector", typeof(LevelSelector));
        // Five page dots. The current page's dot is red and the others are white.
        for (int i = 1; i <= 5; i++) Host.Child(selector, "Page " + i, typeof(Image));
    }

    /// <summary>
    /// Single throws when there is no match or more than one, so every level number must be unique.
    /// </summary>
    static LevelSelections Level(int n) => Object.FindObjectsOfType<LevelSelections>().Single(l => l.levelNum == n);

    [Fact]
    public void LevelSelectionOpensBeatenLevelsAndStartsOne()
    {
        Started();
        PlayerPrefs.SetInt("L1", 1);
        // With L1 and Reel 1 set, level 2 is open and level 3 stays locked.
        PlayerPrefs.SetInt("Reel 1", 1);
        Host.Scene("Play!", Play);
        Make.Scenes("Level 2");
        Host.Open("Play!");
        Host.Step();

        Assert.True(Level(2).GetComponent<Button>().interactable);
        Assert.False(Level(3).GetComponent<Button>().interactable);
        Assert.True(Level(3).transform.Find("Lock").GetComponent<Image>().enabled);
        Assert.False(Level(3).transform.Find("Number").GetComponent<Text>().enabled);

        Host.Tap(Level(3).transform.position);
        // Tapping a locked level does not leave the scene.
        Assert.Equal("Play!", Host.ActiveScene);
        Host.Drag(Host.ScreenPoint(Level(2).transform.position), Host.ScreenPoint(Level(3).transform.position));
        Host.Drag(Host.ScreenPoint(Level(1).transform.position), Host.ScreenPoint(Level(2).transform.position));
        // Drags that start on level buttons select nothing, so Level stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Level"));
        Host.Tap(Level(2).transform.position);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal(200, PlayerPrefs.GetInt("Duck Bux"));
        Assert.True(Make.Arrive("Level 2"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LevelSelectionReelsStarsWorldGoldAndPages()
    {
        Started();
        // All five levels are beaten, and the S pref is 1 for every level except level 3.
        for (int n = 1; n <= 5; n++) { PlayerPrefs.SetInt("L" + n, 1); PlayerPrefs.SetInt("L" + n + "S", n == 3 ? 0 : 1); }
        Host.Scene("Play!", Play);
        Host.Open("Play!");
        Host.Step();

        Assert.Empty(Host.Errors);
        Assert.False(Level(1).GetComponent<Button>().interactable);
        Level(1).SpawnViewmaster();
        Level(1).SpawnViewmaster();
        Host.Step();
        // Two SpawnViewmaster calls still leave a single Viewmaster. Spawning it sets Reel 1 and
        // makes level 1 interactable.
        Assert.Single(GameObject.FindGameObjectsWithTag("Viewmaster"));
        Assert.Equal(1, PlayerPrefs.GetInt("Reel 1"));
        Assert.True(Level(1).GetComponent<Button>().interactable);

        Assert.True(Level(2).transform.Find("Star").gameObject.activeSelf);
        Assert.False(Level(3).transform.Find("Star").gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("lG1"));
        // With level 3's S pref at 0, lG1 stays 0 and Gold Star Info is set to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Gold Star Info"));

        PlayerPrefs.SetInt("L3S", 1);
        // Setting L3S and opening the scene again completes the world: lG1 becomes 1, the world
        // star shows and All Gold Tutorial is instantiated.
        Host.Open("Play!");
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("lG1"));
        Assert.True(GameObject.Find("1LI_Park").transform.Find("Star").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("All Gold Tutorial(Clone)"));

        var dots = GameObject.Find("Level Selector").transform;
        Assert.Equal(Color.red, dots.Find("Page 1").GetComponent<Image>().color);
        Host.Drag(new Vector2(900, 500), new Vector2(700, 500));
        // The Level Select Page pref counts from 0 while the dots are named from 1, so page 1
        // lights the dot named Page 2.
        Assert.Equal(1, PlayerPrefs.GetInt("Level Select Page"));
        Assert.Equal(Color.red, dots.Find("Page 2").GetComponent<Image>().color);
        Assert.Equal(Color.white, dots.Find("Page 1").GetComponent<Image>().color);
    }

    [Fact]
    public void MuteToggleAndButtonClickSounds()
    {
        Started();
        Host.Scene("Title Screen", () =>
        {
            Make.Core(Make.Troop("Duck", 1));
            var buttons = Make.Find<ButtonManager>();
            buttons.muteButton = Make.Button("Mute").gameObject;
            buttons.muted = Make.Sprite("Muted");
            buttons.unmuted = Make.Sprite("Unmuted");
            Make.Button("Play");
            // Quiet's No Squeak tag selects the normal click clips instead of the squeaks.
            Make.Button("Quiet").tag = "No Squeak";
        });
        Host.Open("Title Screen");
        Host.Run(0.1f);
        var buttonManager = Make.Find<ButtonManager>();
        var icon = GameObject.Find("Mute").GetComponent<Image>();

        buttonManager.ToggleMute();
        Host.Run(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("Muted", icon.sprite.name);
        // After the toggle and 2 seconds, Sound is 0, the icon shows Muted and the listener volume
        // is within 0.05 of 0.
        Assert.InRange(AudioListener.volume, 0, 0.05f);
        buttonManager.ToggleMute();
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        // One step after toggling back, the pref and the icon are restored. The volume is not
        // checked here.
        Assert.Equal("Unmuted", icon.sprite.name);

        var source = Make.Find<SceneManager>().GetComponent<AudioSource>();
        var play = GameObject.Find("Play").GetComponent<Button>();
        Host.PointerDown(play);
        Assert.Equal("Squeak Down", source.clip.name);
        Assert.True(source.isPlaying);
        Host.PointerUp(play);
        // A normal button plays Squeak Down on press and Squeak Up on release through
        // SceneManager's AudioSource.
        Assert.Equal("Squeak Up", source.clip.name);
        Host.Click(GameObject.Find("Quiet").GetComponent<Button>());
        Assert.Equal("Click Up", source.clip.name);

        play.GetComponent<Image>().color = Color.gray;
        Host.PointerDown(play);
        // While the Image is gray, a press starts no new clip, so the last clip stays Click Up.
        Assert.Equal("Click Up", source.clip.name);
    }
}
