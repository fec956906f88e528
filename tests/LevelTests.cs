/*
 * Tests level scenes in two groups. LevelTests covers choosing ducks and boats before a level
 * starts. PlayTests plays a level through spawning, money, cooldowns, upgrades, winning, losing,
 * enemies, bux, camera and pause. Each test calls Level.Setup, may register its own "Level 1"
 * builder that calls Level.Build and adds objects, then calls Level.Open with the ducks it needs
 * and usually Level.Play. The asserts find scene objects by name and read stored PlayerPrefs, so
 * the names built in Level and the pref keys stay tied to these checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static GameObject Slot(int n) => GameObject.Find("Slot " + n);

    /// <summary>
    /// Duck 2 is bought; before the start both the selection canvas and the main canvas are on.
    /// </summary>
    [Fact]
    public void DucksGoIntoSlotsAndOutAgainBeforeTheStart()
    {
        Level.Setup();
        Level.Open(1, 2);
        Assert.True(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);
        Assert.True(GameObject.Find("Canvas").GetComponent<Canvas>().enabled);

        // Taps fill slots in order: the duck goes to slot 1 and the soldier to slot 2. Within 3 s
        // the Duck Button has moved onto slot 1's position.
        Level.TapButton("Duck Button");
        Level.TapButton("Soldier Duck Button");
        Host.Run(3);
        Assert.Equal("Duck Button", Slot(1).GetComponent<SlotScript>().duckButton.name);
        Assert.Equal("Soldier Duck Button", Slot(2).GetComponent<SlotScript>().duckButton.name);
        Assert.True(Vector3.Distance(Slot(1).transform.position, GameObject.Find("Duck Button").transform.position) < 0.01f);

        // Tapping a slotted button again empties its slot and puts the button back under "Duck
        // Buttons".
        Level.TapButton("Soldier Duck Button");
        Host.Step();
        Assert.Null(Slot(2).GetComponent<SlotScript>().duckButton);
        Assert.Equal("Duck Buttons", GameObject.Find("Soldier Duck Button").transform.parent.name);

        // StartGame removes the selection controller and any unslotted duck button but keeps
        // slotted ones. It shows "READY?" about 2 s later and starts play within 3 s more, with no
        // errors logged.
        Make.Find<ButtonManager>().StartGame();
        Host.Step();
        Assert.Null(Make.Find<DuckSelectionController>());
        Assert.NotNull(GameObject.Find("Duck Button"));
        Assert.Null(GameObject.Find("Soldier Duck Button"));
        Host.Run(2);
        Assert.Equal("READY?", Make.Find<TextMesh>().text);
        Assert.True(Host.RunUntil(() => Level.Game.gameIsPlaying, 3));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SelectionWarningsDialogueAndBoats()
    {
        Level.Setup();
        // This builder adds a dialogue, a Final Boss clone, a "Big Duck Button" with troopNumber 2
        // and three parts, and three boat buttons that share one boat prefab.
        Host.Scene("Level 1", () =>
        {
            Level.Build();
            new GameObject("Dialogue", typeof(DialogueController));
            Object.Instantiate(Make.Troop("Final Boss", 101, 9).gameObject, new Vector3(50, 0, 0), Quaternion.identity);
            Host.Child(GameObject.Find("Duck Buttons"), "Big Duck Button", typeof(Image), typeof(BoxCollider), typeof(SpawnButton)).transform.position = new Vector3(4, -4, 0);
            var big = GameObject.Find("Big Duck Button");
            big.GetComponent<SpawnButton>().troopNumber = 2;
            for (int i = 0; i < 3; i++) Host.Child(big, "Part " + i);
            var boats = new GameObject("Boats", typeof(BoatSelectionController)).GetComponent<BoatSelectionController>();
            boats.normalBoat = boats.cannonBoat = boats.fastBoat = Host.Prefab("Boat", typeof(BoatBehavior));
            for (int i = 0; i < 3; i++) Make.Button(new[] { "Boat Normal Button", "Boat Cannon Button", "Boat Fast Button" }[i], null, new Vector3(-4 + 2 * i, -7, 0));
        });
        Level.Open(1, 2, 3);
        Host.Run(0.5f);
        // While the dialogue object exists the selection canvas stays off; once it is destroyed
        // the canvas comes on within 0.5 s.
        Assert.False(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);

        Object.Destroy(Make.Find<DialogueController>().gameObject);
        Host.Run(0.5f);
        Assert.True(Make.Find<DuckSelectionController>().GetComponent<Canvas>().enabled);

        // With no duck slotted, StartGame is expected to show a warning box for about 3 s and
        // leave the selection in place. The boss clone's TroopBehavior is already off.
        Make.Find<ButtonManager>().StartGame();
        Assert.False(GameObject.Find("Final Boss(Clone)").GetComponent<TroopBehavior>().enabled);
        Host.Step();
        Assert.Equal("Warning Box(Clone)", GameObject.Find("Warning Box(Clone)").name);
        Host.Run(3.1f);
        Assert.Null(GameObject.Find("Warning Box(Clone)"));
        Assert.NotNull(Make.Find<DuckSelectionController>());

        // The warning Text is found as the one whose parent is named "Box". This tap is refused
        // with the cannot-be-used message, which clears after about 2 s.
        Level.TapButton("Big Duck Button");
        Assert.Equal("THIS DUCK CANNOT BE USED IN THIS LEVEL.", Make.Find<Text>(g => g.transform.parent.name == "Box").text);
        Host.Run(2.1f);
        Assert.Null(GameObject.Find("Warning Box(Clone)"));

        // Placeholder objects in all six slots make the next tap fail with the too-many-ducks
        // message.
        for (int i = 1; i <= 6; i++) Slot(i).GetComponent<SlotScript>().duckButton = new GameObject("Filled");
        Level.TapButton("Duck Button");
        Assert.Equal("YOU CANNOT HAVE MORE DUCKS.", Make.Find<Text>(g => g.transform.parent.name == "Box").text);

        // Each boat button sets the extra troop cost (cannon 50, fast 25, normal 0), greys its own
        // button and leaves the others white.
        Level.TapButton("Boat Cannon Button");
        Assert.Equal(50, Level.Game.additionalTroopCost);
        Assert.Equal(Color.gray, GameObject.Find("Boat Cannon Button").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Boat Normal Button").GetComponent<Image>().color);
        Level.TapButton("Boat Fast Button");
        Assert.Equal(25, Level.Game.additionalTroopCost);
        Level.TapButton("Boat Normal Button");
        Assert.Equal(0, Level.Game.additionalTroopCost);
    }
}

public class PlayTests
{
    /// <summary>
    /// The spawner's enemy kind: troop number 101 with the given health and one bux drop of amount
    /// 5.
    /// </summary>
    static TroopBehavior Enemy(int health = 10)
    {
        var enemy = Make.Troop("Monkey", 101, 9, health);
        enemy.buxDrops = new[] { new TroopBehavior.BuxDrop { amount = 5, minRange = 0, maxRange = 99 } };
        return enemy;
    }

    static Text BoardText(string name) => GameObject.Find("Win Board(Clone)").transform.Find("Canvas").Find(name).GetComponent<Text>();

    [Fact]
    public void ALevelIsWonWithASpawnedDuck()
    {
        Level.Setup();
        Level.Open();
        Level.Play();
        Assert.True(GameObject.Find("Upgrade Panel").activeSelf);
        Assert.Equal("FIGHT!", Object.FindObjectsOfType<TextMesh>().Last().text);

        // At speed 1, money is expected to rise by 50 × 0.14 = 7 per second, and the counter shows
        // the floored money over maxMoney 100.
        float money = Level.Game.money;
        Host.Run(1);
        Assert.Equal(money + 50 * 0.14f, Level.Game.money, 1);
        Assert.Equal("$" + Mathf.Floor(Level.Game.money) + "/100", Level.Game.moneyCount.text);

        Host.RunUntil(() => Level.Game.money >= 10, 2);
        money = Level.Game.money;
        // Spawning duck 1 costs its price of 10, records one "Ducks Spawned", and puts a nearly
        // full cooldown box under "Slot Holder".
        Level.TapButton("Duck Button");
        var duck = Level.Spawned(1).Single();
        Assert.Equal(money - 10, Level.Game.money, 0);
        Assert.Equal(1, PlayerPrefs.GetInt("Ducks Spawned"));
        var box = Make.Find<CooldownBoxBehavior>();
        Assert.Equal("Slot Holder", box.transform.parent.name);
        Assert.InRange(box.GetComponentInChildren<Image>().fillAmount, 0.9f, 1f);

        // Once the duck targets the Enemy Base it stops; its x stays the same to 2 places over 0.5
        // s.
        Assert.True(Host.RunUntil(() => duck.target, 8));
        Assert.Equal("Enemy Base", duck.target.name);
        float x = duck.transform.position.x;
        Host.Run(0.5f);
        Assert.Equal(x, duck.transform.position.x, 2);

        // Four attacks take the base from 20 to 0. A second later L1 is 1, and 300 is stored as
        // both Money and Money Gained.
        for (int i = 0; i < 4; i++) duck.SendMessage("ActuallyAttack");
        Assert.Equal(0, Level.Troop("Enemy Base").health);
        Host.Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("L1"));
        Assert.Equal(300, PlayerPrefs.GetInt("Money"));
        Assert.Equal(300, PlayerPrefs.GetInt("Money Gained"));
        // Four seconds on, the win board shows its texts, the gold star is counted once, and the
        // camera sits at x = 6 - 8 = -2.
        Host.Run(4);
        Assert.Equal("LEVEL 1 CLEARED!", BoardText("Level Text").text);
        Assert.Equal("300", BoardText("Money Text").text);
        Assert.Equal("Gold star collected!", BoardText("Star Text").text);
        Assert.Equal(1, PlayerPrefs.GetInt("Gold Stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("L1S"));
        Assert.True(BoardText("Star Text").gameObject.activeSelf);
        Assert.Equal(Level.EnemyBasePosition.x - 8, Camera.main.transform.position.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALevelIsLostWhenTheMothershipFalls()
    {
        // Enemies spawn after 0.5 s and the monkey targets the Mothership. Attacking until its
        // health is gone ends play at the next frame, with timeScale about 0.5.
        Level.Setup(Enemy(), 0.5f);
        Level.Open();
        Level.Play();
        Assert.True(Host.RunUntil(() => Level.Spawned(101).Length == 1, 2));
        var monkey = Level.Spawned(101).Single();
        Assert.True(Host.RunUntil(() => monkey.target, 10));
        Assert.Equal("Mothership", monkey.target.name);
        while (Level.Troop("Mothership").health > 0) monkey.SendMessage("ActuallyAttack");
        Host.Step();
        Assert.False(Level.Game.gameIsPlaying);
        Assert.Equal(0.5f, Time.timeScale, 1);
        // Eight seconds on, the lose board's texts are opaque and its buttons enabled, the music
        // volume is at or below 0, and L1 stays 0.
        Host.Run(8);
        var board = GameObject.Find("Lose Board(Clone)").transform;
        Assert.Equal(1, board.Find("YOU LOST.").GetComponent<Text>().color.a, 1);
        Assert.Equal(1, board.Find("DAMN.").GetComponent<Text>().color.a, 1);
        Assert.True(board.Find("Retry Button").GetComponent<Button>().enabled);
        Assert.True(board.Find("Give Up Button").GetComponent<Button>().enabled);
        Assert.InRange(Level.Game.GetComponent<AudioSource>().volume, -1, 0);
        Assert.Equal(0, PlayerPrefs.GetInt("L1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpawnRefusalsAndUpgradePoints()
    {
        Level.Setup();
        Host.Scene("Level 1", () =>
        {
            // Adds a hidden tutorial, expected to show at the start with timeScale 0 and to be
            // destroyed by Closetut.
            Level.Build();
            var tutorial = new GameObject("Tutorial", typeof(Canvas));
            tutorial.GetComponent<Canvas>().enabled = false;
            Host.Child(tutorial, "Picture", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
        });
        // The balloon duck is bought and slotted before Play adds duck 1.
        Level.Open(1, 3);
        Level.TapButton("Balloon Duck Button");
        Level.Play();
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("Tutorial").GetComponent<Canvas>().enabled);
        Make.Find<ButtonManager>().Closetut();
        Host.Step();
        Assert.Null(GameObject.Find("Tutorial"));

        // With an extra cost of 25, duck 1 costs 10 + 25 = 35. At money 5 its button is grey and a
        // tap spawns nothing; at 100 a tap leaves 65 and spawns the duck at x = -6.
        Level.Game.money = 5;
        Level.Game.additionalTroopCost = 25;
        Host.Step();
        Assert.Equal(Color.gray, GameObject.Find("Duck Button").GetComponent<Image>().color);
        Level.TapButton("Duck Button");
        Assert.Empty(Level.Spawned(1));

        Level.Game.money = 100;
        Level.TapButton("Duck Button");
        Assert.Single(Level.Spawned(1));
        Assert.Equal(65, Level.Game.money, 0);
        Assert.Equal(-6, Level.Spawned(1)[0].transform.position.x, 0);
        // A second tap inside the 2 s cooldown is refused, and the button stays grey until the
        // cooldown has passed.
        Level.TapButton("Duck Button");
        Assert.Single(Level.Spawned(1));
        Assert.Equal(Color.gray, GameObject.Find("Duck Button").GetComponent<Image>().color);
        Host.Run(2.1f);
        Assert.Equal(Color.white, GameObject.Find("Duck Button").GetComponent<Image>().color);

        // The balloon duck takes only its price of 30 from 100 while the extra cost is still set,
        // and appears at y = 3.
        Level.Game.money = 100;
        Level.TapButton("Balloon Duck Button");
        Assert.Equal(3, Level.Spawned(3)[0].transform.position.y, 0);
        Assert.Equal(70, Level.Game.money, 0);

        // Five upgrade calls from 1000. The first four cost 100, 150, 225 and 338, each about 1.5
        // times the last, multiply speed by 1.2 each and raise maxMoney to 300. The fifth changes
        // nothing, and the button reads "NOPE.".
        Level.Game.money = 1000;
        for (int i = 0; i < 5; i++) Make.Find<ButtonManager>().UpgradePoints();
        Assert.Equal(1000 - 100 - 150 - 225 - 338, Level.Game.money, 0);
        Assert.Equal(1.2f * 1.2f * 1.2f * 1.2f, Level.Game.speed, 3);
        Assert.Equal(300, Level.Game.maxMoney);
        Assert.Equal("NOPE.", GameObject.Find("Upgrade Button").transform.Find("Text").GetComponent<Text>().text);
        Assert.True(GameObject.Find("Max Text").GetComponentInChildren<Text>().enabled);

        // Pressing F lifts maxMoney to 10000 and sets duck 1's cooldown to 0.
        Host.Press(KeyCode.F);
        Assert.Equal(10000, Level.Game.maxMoney);
        Assert.Equal(0, Make.Find<TroopHolder>().troops[0].cooldown);
    }

    // Plays the level to a win by breaking the enemy base, with the Mothership hit or not.
    static Transform Win(bool hit)
    {
        Level.Open();
        Level.Play();
        if (hit) Level.Troop("Mothership").TakeDamage(1, GameObject.Find("Enemy Base"));
        Level.Troop("Enemy Base").TakeDamage(100, GameObject.Find("Mothership"));
        Host.Run(5);
        return GameObject.Find("Win Board(Clone)").transform.Find("Canvas");
    }

    [Fact]
    public void WinPayoutsUnlocksAndStars()
    {
        Level.Setup();
        Host.Scene("Level 1", () =>
        {
            Level.Build();
            new GameObject("Unlocks", typeof(DuckUnlockNotif)).GetComponent<DuckUnlockNotif>().unlocks = new[] { Make.Troop("Soldier Duck", 2).gameObject };
        });
        // T3 and T2 start at 9 and 6 and are both expected at 7 after the win. The unlock list
        // holds duck 2, counted as one new duck.
        PlayerPrefs.SetInt("T3", 9);
        PlayerPrefs.SetInt("T2", 6);
        var board = Win(false);
        Assert.Equal(7, PlayerPrefs.GetInt("T3"));
        Assert.Equal(7, PlayerPrefs.GetInt("T2"));
        Assert.Equal(1, PlayerPrefs.GetInt("New Ducks"));
        Assert.Equal("300", board.Find("Money Text").GetComponent<Text>().text);

        // The payout is 300 on a first clear and 225 when L1 is already 1. It is 100 with L1 at 10
        // and the Mothership hit, when no star is given and L1S stays 0, so Money adds up to 625.
        PlayerPrefs.SetInt("L1", 1);
        board = Win(false);
        Assert.Equal("225", board.Find("Money Text").GetComponent<Text>().text);
        Assert.Equal("Gold star already collected.", board.Find("Star Text").GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("Gold Stars"));

        PlayerPrefs.SetInt("L1", 10);
        PlayerPrefs.SetInt("L1S", 0);
        board = Win(true);
        Assert.Equal("100", board.Find("Money Text").GetComponent<Text>().text);
        Assert.Equal("", board.Find("Star Text").GetComponent<Text>().text);
        Assert.Equal(0, PlayerPrefs.GetInt("L1S"));
        Assert.Equal(300 + 225 + 100, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void EnemiesAreKnockedBackDieAndDropBux()
    {
        Level.Setup(Enemy(), 0.5f);
        Level.Open();
        Level.Play();
        Assert.True(Host.RunUntil(() => Level.Spawned(101).Length == 1, 2));
        var monkey = Level.Spawned(101).Single();
        Level.Game.money = 50;
        Level.TapButton("Duck Button");
        var duck = Level.Spawned(1).Single();
        Assert.True(Host.RunUntil(() => duck.target && monkey.target, 5));
        Assert.Equal(monkey.gameObject, duck.target);

        // One attack knocks the monkey back once with an upward speed above 4. Five more damage
        // kills it: within about 2 s it is gone, money has grown by at least its drop of 5, and
        // each kill counter reads 1.
        duck.SendMessage("ActuallyAttack");
        Host.Step();
        Assert.Equal(1, monkey.knockAmount);
        Assert.True(monkey.GetComponent<Rigidbody2D>().velocity.y > 4);
        float money = Level.Game.money;
        monkey.TakeDamage(5, duck.gameObject);
        Host.Run(2.1f);
        Assert.Null(GameObject.Find("Monkey(Clone)"));
        Assert.True(Level.Game.money >= money + 5);
        Assert.Equal(1, PlayerPrefs.GetInt("Enemies Killed"));
        Assert.Equal(1, PlayerPrefs.GetInt("DC Kills"));
        Assert.Equal(1, PlayerPrefs.GetInt("DC0"));

        // The dropped bux is worth 5 and shows sprite "5". Tapping its Coin child adds 5 to Money,
        // DB Gained and Money Gained and shows "+5 DUCK BUX" at size 200. The bux is gone a second
        // later.
        var bux = Make.Find<BuxBehavior>();
        Assert.Equal(5, bux.value);
        Assert.Equal("5", bux.GetComponent<SpriteRenderer>().sprite.name);
        Host.Tap(bux.transform.GetChild(0).position);
        Assert.Equal(5, PlayerPrefs.GetInt("Money"));
        Assert.Equal(5, PlayerPrefs.GetInt("DB Gained"));
        Assert.Equal(5, PlayerPrefs.GetInt("Money Gained"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+5 DUCK BUX" && t.fontSize == 200);
        Host.Run(1);
        Assert.Null(Make.Find<BuxBehavior>());

        // An untapped bux still exists at 9.5 s and is gone by 10.7 s without adding to Money.
        Object.Instantiate(Make.Find<StuffHolder>().bux).GetComponent<BuxBehavior>().value = 1;
        Host.Run(9.5f);
        Assert.NotNull(Make.Find<BuxBehavior>());
        Host.Run(1.2f);
        Assert.Null(Make.Find<BuxBehavior>());
        Assert.Equal(5, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void CameraZoomsAndPansWhilePlaying()
    {
        Level.Setup();
        Level.Open();
        var camera = Camera.main;
        float unzoomed = camera.orthographicSize;
        var touchCamera = camera.GetComponent<TouchControlCamera>();
        // Zoom does nothing before play. During play it switches between orthoSizeZoomed and
        // orthoSizeUnzoomed and swaps the magnifying glass sprite.
        touchCamera.Zoom();
        Assert.Equal(unzoomed, camera.orthographicSize);
        Level.Play();
        touchCamera.Zoom();
        Assert.Equal(touchCamera.orthoSizeZoomed, camera.orthographicSize);
        Assert.Equal("Zoom Out", GameObject.Find("Magnifying Glass").GetComponent<Image>().sprite.name);
        // A drag with x delta -600 held for a second pans to 0.1 short of xPosMax, at 9.9.
        Host.Touches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-600, 0) });
        Host.Run(1);
        Assert.Equal(touchCamera.xPosMax - 0.1f, camera.transform.position.x, 2);
        Host.Touches();
        touchCamera.Zoom();
        Assert.Equal(touchCamera.orthoSizeUnzoomed, camera.orthographicSize);
        Assert.Equal("Zoom In", GameObject.Find("Magnifying Glass").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void PauseFreezesTheLevelUntilResumed()
    {
        Level.Setup();
        Level.Open();
        Level.Play();
        var buttons = Make.Find<ButtonManager>();
        // While paused, money holds still, timeScale is 0, "Paued" is stored as 1, and the music
        // drops to 0.3. A tap neither spawns nor charges.
        buttons.PauseGame();
        Host.Step();
        float money = Level.Game.money;
        Host.Step();
        Assert.Equal(money, Level.Game.money);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Paued"));
        Assert.Equal(0.3f, Level.Game.GetComponent<AudioSource>().volume);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Pause Board"));
        Level.Game.money = 50;
        Level.TapButton("Duck Button");
        Assert.Empty(Level.Spawned(1));
        Assert.Equal(50, Level.Game.money);

        // Unpausing removes the board, restores full volume and lets money grow again.
        buttons.UnpauseGame();
        Host.Step();
        Assert.Null(GameObject.FindGameObjectWithTag("Pause Board"));
        Assert.Equal(1, Level.Game.GetComponent<AudioSource>().volume);
        Host.Step();
        Assert.True(Level.Game.money > money);

        // Escape pauses and Resume undoes it; two Escapes in a row end unpaused with no board.
        Host.Press(KeyCode.Escape);
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        Make.Find<PauseMenu>().Resume();
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Make.Find<PauseMenu>());
        Host.Press(KeyCode.Escape);
        Host.Step();
        Host.Press(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.FindGameObjectWithTag("Pause Board"));

        Host.AppPause();
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void EnemyWavesBossAndBoats()
    {
        // Setup's builder is replaced by one with respawn time 1 and at most 2 monkeys. It adds a
        // Crane boss (troop 102), three boat prefabs, and only the normal and fast boat buttons.
        Level.Setup(Enemy(), 0.1f);
        Host.Scene("Level 1", () =>
        {
            Level.Build(Enemy(), 0.1f);
            var spawner = Make.Find<EnemySpawner>();
            spawner.troops[0].resTimeMin = spawner.troops[0].resTimeMax = 1;
            spawner.troops[0].maxAllowed = 2;
            spawner.boss = new EnemySpawner.Troop { prefab = Make.Troop("Crane", 102, 9).gameObject, spawnPoint = spawner.troops[0].spawnPoint };
            spawner.baseHealthForBoss = 10;
            var boats = new GameObject("Boats", typeof(BoatSelectionController)).GetComponent<BoatSelectionController>();
            boats.normalBoat = Host.Prefab("Normal Boat", typeof(SpriteRenderer), typeof(BoatBehavior));
            boats.cannonBoat = Host.Prefab("Cannon Boat", typeof(SpriteRenderer), typeof(BoatBehavior));
            boats.fastBoat = Host.Prefab("Fast Boat", typeof(SpriteRenderer), typeof(BoatBehavior));
            Make.Button("Boat Normal Button", null, new Vector3(-4, -7, 0));
            Make.Button("Boat Fast Button", null, new Vector3(0, -7, 0));
        });
        Level.Open();
        // With the fast boat picked before play, after 6 s there are two monkeys, the cap, and two
        // boats.
        Level.TapButton("Boat Fast Button");
        Level.Play();
        Host.Run(6);
        Assert.Equal(2, Level.Spawned(101).Length);
        Assert.Equal(2, Object.FindObjectsOfType<BoatBehavior>().Length);

        // The duck costs 35 with the fast boat's extra 25. A Fast Boat clone targets it, its speed
        // becomes 2 × 1.3 = 2.6, and the boat keeps pace with it.
        Level.Game.money = 100;
        Level.TapButton("Duck Button");
        Assert.Equal(65, Level.Game.money, 0);
        var duck = Level.Spawned(1).Single();
        Host.Step();
        var boat = Object.FindObjectsOfType<BoatBehavior>().Single(b => b.target == duck);
        Assert.Equal("Fast Boat(Clone)", boat.name);
        Assert.Equal(2 * 1.3f, duck.speed, 3);
        Host.Run(0.5f);
        Assert.Equal(duck.transform.position.x, boat.transform.position.x, 1);

        // No Crane exists at first. After the base goes from 20 to 5 and then 4, below
        // baseHealthForBoss 10, exactly one is present.
        Assert.Empty(Level.Spawned(102));
        Level.Troop("Enemy Base").TakeDamage(15, duck.gameObject);
        Host.Run(0.5f);
        Level.Troop("Enemy Base").TakeDamage(1, duck.gameObject);
        Host.Run(0.5f);
        Assert.Single(Level.Spawned(102));
    }
}
