/*
 * Drives the shop and mechanic scenes through the test host and checks what they save and show.
 * Shop and Mechanic build each scene's objects. Open and OpenMechanic reset the host, register
 * those builders, seed PlayerPrefs and open the scene, so each test starts from a known save. The
 * tests then tap, call ButtonManager actions and step time, asserting on PlayerPrefs keys, UI
 * text, colours and camera positions. Level.Open is used afterwards to check that saved base
 * upgrades change values inside a level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    // The "Shop": three spots, the shop manager with its buttons, the anvil and the upgrader.
    static void Shop()
    {
        // Troop order matters below: index 1 is Ninja Duck and index 2 is Dragon Duck, which the
        // tests reach through the saved keys T2 and T3 and the upgrade buttons numbered 2 and 3.
        Make.Core(Make.Troop("Duck", 1), Make.Troop("Ninja Duck", 2), Make.Troop("Dragon Duck", 3));
        var holder = Make.Find<TroopHolder>();
        // The first test expects this price on the Spot 1 price tag as "150 DB" and deducts it on
        // purchase: 500 − 150 = 350.
        holder.troops[1].shopPrice = 150;
        holder.troops[1].description = "Strikes unseen.";
        // With this start price and saved level 2, the upgrader is expected to ask 120, and 180
        // after one upgrade.
        holder.troops[2].startUpgradePrice = 40;
        var stuff = Make.Find<StuffHolder>();
        stuff.duckButton = Host.Prefab("Duck Shop Button", typeof(Image), typeof(BoxCollider), typeof(Button), typeof(DuckShopButton));
        Make.Text(Host.Child(stuff.duckButton, "Price Tag"), "Price");
        // SOLD OUT starts hidden and Price Tag shown; a purchase is expected to swap the two.
        Host.Child(stuff.duckButton, "SOLD OUT").SetActive(false);
        stuff.infoBox = Host.Prefab("Info Box", typeof(Animator));
        // These fields are wired because ShowDuckInfo is expected to fill the name and description
        // texts and create a duckPreview.
        var info = Host.Child(stuff.infoBox, "Panel", typeof(Canvas), typeof(InfoBoxController)).GetComponent<InfoBoxController>();
        info.nameText = Make.Text(info.gameObject, "Name");
        info.descriptionText = Make.Text(info.gameObject, "Description");
        info.duckPreviewPos = Host.Child(info.gameObject, "Preview Pos").transform;

        for (int i = 1; i <= 3; i++)
        {
            var spot = Make.Object<ShopSpotBehavior>("Spot " + i);
            spot.spotNum = i;
            // Spots sit at x = −6, −3 and 0 (−9 + 3·i). The tests read the saved keys Spot 1 and
            // Spot 2 and tap the first child of Spot 1.
            spot.transform.position = new Vector3(-9 + 3 * i, -3, 0);
        }
        // NO DUCKS is expected to be removed once a spot holds a duck.
        new GameObject("NO DUCKS");
        new GameObject("Canvas", typeof(Canvas));
        var shop = Make.Object<ShopManager>("Shop Manager");
        // Page panning is checked through Camera.main's x position because moveThing is the
        // camera's transform.
        shop.moveThing = Camera.main.transform;
        shop.buyButton = Make.Button("Buy Button", null, new Vector3(-6, 6, 0)).gameObject;
        shop.infoButton = Make.Button("Info Button", null, new Vector3(-4, 6, 0)).gameObject;
        Make.Button("Anvil", null, new Vector3(5, -3, 0)).GetComponent<Button>().enabled = false;
        // The Anvil keeps its object but loses its Button; the tests still tap it by position and
        // expect the Upgrader's closed flag to clear.
        Object.DestroyImmediate(GameObject.Find("Anvil").GetComponent<Button>());
        new GameObject("Upgrader", typeof(Animator)).GetComponent<Animator>().SetBool("closed", true);
        // Money Text is the label the second test edits directly to watch the counter move.
        Make.Text(new GameObject("Money Counter"), "Money Text", "0").gameObject.AddComponent<MoneyCountController>().moneyText = GameObject.Find("Money Text").GetComponent<Text>();

        // The upgrader: the bought ducks' buttons, its board and its points.
        Make.Object<DuckSelectionController>("Duck Upgrader");
        // One upgrade button per troop, troopNumber 1 to 3, each showing that troop's sprite.
        // Upgrade Duck 2's Image is expected hidden until Ninja Duck is bought.
        for (int i = 1; i <= 3; i++)
        {
            var b = Make.Button("Upgrade Duck " + i, null, new Vector3(-4 + 2 * i, 3, 0));
            b.gameObject.AddComponent<SpawnButton>().troopNumber = i;
            b.gameObject.AddComponent<SpriteRenderer>().sprite = holder.troops[i - 1].prefab.GetComponentInChildren<SpriteRenderer>().sprite;
        }
        Make.Text(Make.Button("Upgrade Button", null, new Vector3(4, 6, 0)).gameObject, "Text");
        Make.Button("Info Button Upgrade", null, new Vector3(6, 6, 0));
        // At level 2 the tests expect point 2 red and point 3 white.
        for (int i = 1; i <= 5; i++) new GameObject("Upgrade Point " + i, typeof(Image));
        new GameObject("Backboard");
        new GameObject("Page 1");
        // Page 2 sits at x −20, where NextPage is expected to slide the Backboard; PreviousPage
        // returns it to 0.
        new GameObject("Page 2").transform.localPosition = new Vector3(-20, 0, 0);
        Make.Button("Arrow_Left", null, new Vector3(-8, 8, 0));
        Make.Button("Arrow_Right", null, new Vector3(8, 8, 0));
        var board = Make.Object<DescriptionBoard>("Description Board");
        board.nameBox = Make.Text(board.gameObject, "Name");
        board.descriptionBox = Make.Text(board.gameObject, "Description");
        board.picture = Make.Object<SpriteRenderer>("Picture", board.gameObject);
    }

    /// <summary>
    /// The save is seeded before Host.Open so the shop reads T1–T3, Money and the Started and Shop
    /// flags on its first frames. The 0.1 s run lets its startup finish before any assertion.
    /// </summary>
    static void Open(int money)
    {
        Host.Reset();
        Host.Scene("Shop", Shop);
        PlayerPrefs.SetInt("Started", 1);
        PlayerPrefs.SetInt("Shop", 1);
        PlayerPrefs.SetInt("T1", 1);
        PlayerPrefs.SetInt("T2", 7);
        PlayerPrefs.SetInt("T3", 2);
        PlayerPrefs.SetInt("Money", money);
        Host.Open("Shop");
        Host.Run(0.1f);
    }

    /// <summary>
    /// The duck button that the shop is expected to create inside Spot 1.
    /// </summary>
    static GameObject SpotButton => GameObject.Find("Spot 1").transform.GetChild(0).gameObject;

    [Fact]
    public void AnUnlockedDuckFillsASpotAndIsBought()
    {
        Open(500);
        // A saved T2 of 7 is expected to become 8 on opening, with troop 2 offered in Spot 1 at
        // size 50×25.
        Assert.Equal(8, PlayerPrefs.GetInt("T2"));
        Assert.Equal(2, PlayerPrefs.GetInt("Spot 1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Spot 2"));
        Assert.Null(GameObject.Find("NO DUCKS"));
        Assert.Equal("150 DB", SpotButton.GetComponentInChildren<Text>().text);
        Assert.Equal("Ninja Duck", SpotButton.GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(50, 25), ((RectTransform)SpotButton.transform).sizeDelta);
        Assert.False(Make.Find<ShopManager>().buyButton.GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("Upgrade Duck 2").GetComponent<Image>().enabled);

        // Selecting a spot turns its image gray, and only then does Buy become interactable.
        Host.Tap(SpotButton.transform.position);
        Assert.Equal(Color.gray, SpotButton.GetComponent<Image>().color);
        Assert.True(Make.Find<ShopManager>().buyButton.GetComponent<Button>().interactable);
        Make.Find<ButtonManager>().BuyDuck();
        Assert.Equal(350, PlayerPrefs.GetInt("Money"));
        Assert.Equal(1, PlayerPrefs.GetInt("T2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Spot 1"));
        Assert.False(SpotButton.GetComponent<Image>().enabled);
        Assert.True(SpotButton.transform.Find("SOLD OUT").gameObject.activeSelf);
        Assert.False(SpotButton.transform.Find("Price Tag").gameObject.activeSelf);
        Assert.Equal("Ninja Duck Bought!", Make.Find<TextMesh>().text);
        Assert.Null(Make.Find<ShopManager>().selected);
        Assert.True(GameObject.Find("Upgrade Duck 2").GetComponent<Image>().enabled);

        // With only 100 the purchase fails, money and T2 stay unchanged, and the message is gone
        // after about a second.
        Open(100);
        Host.Tap(SpotButton.transform.position);
        Make.Find<ButtonManager>().BuyDuck();
        Assert.Equal("NOT ENOUGH BUX!", Make.Find<TextMesh>().text);
        Assert.Equal(100, PlayerPrefs.GetInt("Money"));
        Assert.Equal(8, PlayerPrefs.GetInt("T2"));
        Host.Run(1.1f);
        Assert.Null(Make.Find<TextMesh>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InfoBoxMoneyCounterPanelsAndAnvil()
    {
        // Only 20 money here: showing info needs a selection, not funds.
        Open(20);
        Host.Tap(SpotButton.transform.position);
        Make.Find<ButtonManager>().ShowDuckInfo();
        Host.Step();
        var info = Make.Find<InfoBoxController>();
        Assert.Equal("Ninja Duck", info.nameText.text);
        Assert.Equal("Strikes unseen.", info.descriptionText.text);
        // The preview must not act as a troop, so its TroopBehavior is off and its body kinematic.
        // Its attack flag turns on after about 3 s and off again 3 s later.
        Assert.False(info.duckPreview.GetComponent<TroopBehavior>().enabled);
        Assert.True(info.duckPreview.GetComponent<Rigidbody2D>().isKinematic);
        Host.Run(3.1f);
        Assert.True(info.duckPreview.GetComponent<Animator>().GetBool("attack"));
        Host.Run(3);
        Assert.False(info.duckPreview.GetComponent<Animator>().GetBool("attack"));
        Make.Find<ButtonManager>().CloseInfo();
        Host.Run(0.6f);
        Assert.Null(Make.Find<InfoBoxController>());

        var money = GameObject.Find("Money Text").GetComponent<Text>();
        // The counter steps toward the saved Money instead of jumping. From 50 toward 0 it shows
        // 41 after one step, from 41 toward 45 it shows 42, and from −5 it shows 1.
        PlayerPrefs.SetInt("Money", 0);
        money.text = "50";
        Host.Step();
        Assert.Equal("41", money.text);
        PlayerPrefs.SetInt("Money", 45);
        Host.Step();
        Assert.Equal("42", money.text);
        money.text = "-5";
        Host.Step();
        Assert.Equal("1", money.text);

        Host.Tap(GameObject.Find("Anvil").transform.position);
        Assert.False(GameObject.Find("Upgrader").GetComponent<Animator>().GetBool("closed"));
        // A 200 px right-to-left drag pans the camera to x ≈ −14, and a second drag is expected to
        // leave it there.
        Host.Drag(new Vector2(900, 500), new Vector2(700, 500));
        Host.Run(3);
        Assert.Equal(-14, Camera.main.transform.position.x, 1);
        Host.Drag(new Vector2(900, 500), new Vector2(700, 500));
        Host.Run(3);
        Assert.Equal(-14, Camera.main.transform.position.x, 1);
    }

    [Fact]
    public void UpgraderUpgradesTheSelectedDuck()
    {
        Open(200);
        var text = GameObject.Find("Upgrade Button").GetComponentInChildren<Text>();
        Assert.Equal("CHOOSE A DUCK", text.text);
        // Selecting troop 3 at saved level 2 shows the 120 price, two red points with point 3
        // white, and Dragon Duck's sprite on the board.
        Host.Tap(GameObject.Find("Upgrade Duck 3").transform.position);
        Assert.Equal("UPGRADE $120", text.text);
        Assert.Equal(Color.red, GameObject.Find("Upgrade Point 2").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Upgrade Point 3").GetComponent<Image>().color);
        Assert.True(GameObject.Find("Info Button Upgrade").GetComponent<Button>().interactable);
        Assert.Equal("Dragon Duck", Make.Find<DescriptionBoard>().picture.sprite.name);

        // Paying 120 from 200 leaves 80 and raises T3 to 3. The next price, 180, exceeds 80, so
        // the second attempt is refused and T3 stays.
        Make.Find<ButtonManager>().UpgradeDuck();
        Assert.Equal(3, PlayerPrefs.GetInt("T3"));
        Assert.Equal(80, PlayerPrefs.GetInt("Money"));
        Assert.Equal("UPGRADED!", Make.Find<TextMesh>().text);
        Host.Step();
        Assert.Equal("UPGRADE $180", text.text);
        Make.Find<ButtonManager>().UpgradeDuck();
        Assert.Equal(3, PlayerPrefs.GetInt("T3"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "NOT ENOUGH BUX!");

        // At saved level 5 the button shows MAXED, and upgrading changes neither level nor money
        // even with 1000 available.
        PlayerPrefs.SetInt("T3", 5);
        PlayerPrefs.SetInt("Money", 1000);
        Host.Step();
        Assert.Equal("MAXED", text.text);
        Make.Find<ButtonManager>().UpgradeDuck();
        Assert.Equal(5, PlayerPrefs.GetInt("T3"));
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "ALREADY MAXED!");

        // Reopening through the Anvil resets the button text but keeps the last board picture.
        Host.Tap(GameObject.Find("Anvil").transform.position);
        Assert.Equal("CHOOSE A DUCK", text.text);
        Assert.Equal("Dragon Duck", Make.Find<DescriptionBoard>().picture.sprite.name);

        Host.Tap(GameObject.Find("Upgrade Duck 1").transform.position);
        // The upgrader's info button uses the upgrader's own selection, here troop 1, Duck.
        Make.Find<ButtonManager>().ShowDuckInfoUpgrader();
        Host.Step();
        Assert.Equal("Duck", Make.Find<InfoBoxController>().nameText.text);
        // NextPage drops the selection and disables the right arrow. The Backboard reaches x ≈ −20
        // within 3 s, and PreviousPage brings it back to 0.
        Make.Find<ButtonManager>().NextPage();
        Assert.Null(Make.Find<DuckSelectionController>().selected);
        Assert.False(GameObject.Find("Arrow_Right").GetComponent<Button>().interactable);
        Host.Run(3);
        Assert.Equal(-20, GameObject.Find("Backboard").transform.localPosition.x, 1);
        Make.Find<ButtonManager>().PreviousPage();
        Host.Run(3);
        Assert.Equal(0, GameObject.Find("Backboard").transform.localPosition.x, 1);
    }

    // The "Mechanic": four base upgrades behind level 5.
    static void Mechanic()
    {
        Make.Core(Make.Troop("Duck", 1));
        // Mechanic Stuff is grouped under Mechanic; the lock test expects the whole group gone
        // when L5 is 0.
        var stuff = Host.Child(new GameObject("Mechanic"), "Mechanic Stuff");
        Make.Object<UpgradeManager>("Upgrade Manager", stuff);
        for (int i = 1; i <= 4; i++)
        {
            // Four upgrade buttons numbered 1 to 4, each starting at price 100.
            var b = Make.Button("Upgrade " + i, stuff, new Vector3(-5 + 2 * i, 0, 0)).gameObject.AddComponent<UpgradeButton>();
            b.upgradeNumber = i;
            b.startUpgradePrice = 100;
        }
        Make.Text(Make.Button("Upgrade Button", stuff, new Vector3(0, 5, 0)).gameObject, "Text");
        Make.Text(Host.Child(stuff, "Upgrade Name"), "Text");
        for (int i = 1; i <= 5; i++) Host.Child(stuff, "Upgrade Point " + i, typeof(Image));
    }

    static void OpenMechanic()
    {
        Host.Reset();
        // Level 1 is registered too, so tests can open a level after upgrading. Every U key starts
        // at 1, L5 unlocks the mechanic, and Money is 250.
        Host.Scene("Mechanic", Mechanic);
        Host.Scene("Level 1", () => Level.Build());
        PlayerPrefs.SetInt("Started", 1);
        for (int i = 1; i <= 4; i++) PlayerPrefs.SetInt("U" + i, 1);
        PlayerPrefs.SetInt("L5", 1);
        PlayerPrefs.SetInt("Money", 250);
        Host.Open("Mechanic");
        Host.Step();
    }

    [Fact]
    public void MechanicUpgradeSpeedsUpIncomeInALevel()
    {
        OpenMechanic();
        var text = GameObject.Find("Upgrade Button").GetComponentInChildren<Text>();
        Assert.Equal("CHOOSE UPGRADE", text.text);
        // Upgrade 2 at level 1 costs 100: 250 − 100 = 150. U2 becomes 2, Highest Upgrade records
        // 2, and the next price shown is 200.
        Host.Tap(GameObject.Find("Upgrade 2").transform.position);
        Assert.Equal("UPGRADE $100", text.text);
        Assert.Equal("Upgrade 2", GameObject.Find("Upgrade Name").GetComponentInChildren<Text>().text);
        Make.Find<ButtonManager>().UpgradeBase();
        Assert.Equal(2, PlayerPrefs.GetInt("U2"));
        Assert.Equal(150, PlayerPrefs.GetInt("Money"));
        Assert.Equal("UPGRADED", Make.Find<TextMesh>().text);
        Assert.Equal(2, PlayerPrefs.GetInt("Highest Upgrade"));
        Host.Run(0.1f);
        Assert.Equal("UPGRADE $200", text.text);
        Assert.Equal(Color.red, GameObject.Find("Upgrade Point 2").GetComponent<Image>().color);

        // With U2 at 2, a level's game speed is expected to be 1.2.
        Level.Open();
        Assert.Equal(1.2f, Level.Game.speed, 3);
    }

    [Fact]
    public void BaseUpgradeEffectsLimitsAndLock()
    {
        OpenMechanic();
        Host.Tap(GameObject.Find("Upgrade 3").transform.position);
        // At 50 money the 100 price is refused and U3 stays 1.
        PlayerPrefs.SetInt("Money", 50);
        Make.Find<ButtonManager>().UpgradeBase();
        Assert.Equal(1, PlayerPrefs.GetInt("U3"));
        Assert.Equal("NOT ENOUGH BUX", Make.Find<TextMesh>().text);
        PlayerPrefs.SetInt("U3", 5);
        PlayerPrefs.SetInt("Money", 5000);
        Host.Step();
        Assert.Equal("MAXED", GameObject.Find("Upgrade Button").GetComponentInChildren<Text>().text);
        Make.Find<ButtonManager>().UpgradeBase();
        Assert.Equal(5000, PlayerPrefs.GetInt("Money"));

        // With U1 3, U3 5 and U4 2, a level is expected to start with maxMoney 300, a Mothership
        // at 200 health, and Duck's cooldown at 2 / 2.2.
        PlayerPrefs.SetInt("U1", 3);
        PlayerPrefs.SetInt("U4", 2);
        Level.Open();
        Assert.Equal(300, Level.Game.maxMoney);
        Assert.Equal(200, Level.Troop("Mothership").maxHealth);
        Assert.Equal(200, Level.Troop("Mothership").health);
        Assert.Equal(2 / 2.2f, Make.Find<TroopHolder>().troops[0].cooldown, 3);

        // Clearing L5 and reopening is expected to remove Mechanic Stuff, the upgrade manager
        // included.
        PlayerPrefs.SetInt("L5", 0);
        Host.Open("Mechanic");
        Host.Step();
        Assert.Null(GameObject.Find("Mechanic Stuff"));
        Assert.Null(Make.Find<UpgradeManager>());
    }
}
