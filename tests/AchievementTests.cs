using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// The tier reached is kept under playerPrefNameShort and the running count is read from
    /// playerPrefNameLong: with 12 kills both tiers (5 and 10) are reached, for 20 + 40 = 60 bucks.
    /// </summary>
    static AchievementManager.AchievementGroup Kills => new AchievementManager.AchievementGroup
    {
        name = "Killer", amounts = new[] { 5, 10 }, rewards = new[] { 20, 40 }, names = new[] { "Rookie", "Veteran" },
        images = new[] { Make.Sprite("Rookie"), Make.Sprite("Veteran") }, playerPrefNameShort = "Kill Tier", playerPrefNameLong = "Enemies Killed",
        action = "Kill", noun = "enemies",
    };

    /// <summary>
    /// extra runs in the same scene builder, after the core objects, so what it adds is built with
    /// them.
    /// </summary>
    static AchievementManager Open(Action extra = null)
    {
        Host.Reset();
        Host.Scene("Title Screen", () => { Make.Core(Make.Troop("Duck", 1), Make.Troop("Ninja Duck", 2)); extra?.Invoke(); });
        PlayerPrefs.SetInt("Started", 1);
        PlayerPrefs.SetInt("DoW", DateTime.Now.Day);
        PlayerPrefs.SetInt("DC Complete", 1);
        Host.Open("Title Screen");
        Host.Step();
        // The groups are replaced only after the first step, so Awake and Start have already run
        // with the scene's own groups and only later checks see Kills.
        var a = Make.Find<AchievementManager>();
        a.achievementGroups = new[] { Kills };
        return a;
    }

    /// <summary>
    /// One entry per notice on screen, taken from the Text under each notice's first child; an
    /// empty array means no notice is showing.
    /// </summary>
    static string[] Notices() => GameObject.FindGameObjectsWithTag("Achievement Notif").Select(n => n.transform.GetChild(0).Find("Text").GetComponent<Text>().text).ToArray();

    [Fact]
    public void KillTiersUnlockInOrderAndPayEach()
    {
        var a = Open();
        // 12 kills pass both thresholds, so one check should raise the tier from 0 to 2 and pay 20
        // + 40 = 60.
        PlayerPrefs.SetInt("Enemies Killed", 12);
        PlayerPrefs.SetInt("U3", 4);
        PlayerPrefs.SetInt("U2", 7);
        a.CheckAchievements();
        Assert.Equal(2, PlayerPrefs.GetInt("Kill Tier"));
        Assert.Equal(60, PlayerPrefs.GetInt("Money"));
        // The expected 4 follows U3 and not the larger U2.
        Assert.Equal(4, PlayerPrefs.GetInt("Highest Upgrade"));
        // Both tiers are paid at once, but only the first notice shows; the second waits its turn.
        Assert.Equal(new[] { "Rookie" }, Notices());
        var panel = GameObject.FindGameObjectWithTag("Achievement Notif").transform.GetChild(0);
        Assert.Equal("+20 DUCK BUCKS", panel.Find("Reward").GetComponent<Text>().text);
        // One second later, the first notice's panel has moved to y 280.
        Host.Run(1);
        Assert.Equal(280, panel.localPosition.y);
        // After three more seconds, the first notice is gone and the queued "Veteran" notice
        // shows.
        Host.Run(3);
        Assert.Equal(new[] { "Veteran" }, Notices());
        // A second check pays nothing, because the tier pref already stands at 2.
        a.CheckAchievements();
        Assert.Equal(60, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void ADailyChallengeIsRolledOnANewDayAndPaidOnce()
    {
        Open(() => Board(Make.Achievements()));
        // Day % 28 + 1 never equals the day itself: day 5 gives 6, day 28 gives 1, day 31 gives 4.
        // So this step always sees a new day.
        PlayerPrefs.SetInt("DoW", DateTime.Now.Day % 28 + 1);
        PlayerPrefs.SetInt("DC Kills", 9);
        PlayerPrefs.SetInt("DC3", 4);
        // On a new day the step is expected to store today's day, clear the kill counter and DC3,
        // and roll a kind from 0 to 6.
        Host.Step();
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("DoW"));
        Assert.Equal(0, PlayerPrefs.GetInt("DC Kills"));
        Assert.Equal(0, PlayerPrefs.GetInt("DC3"));
        Assert.InRange(PlayerPrefs.GetInt("DC"), 0, 6);

        // Kind 1 counts kills against "DC Amount": at 4 of 5 nothing is paid, and at 5 of 5 the
        // reward of 50 is paid once.
        PlayerPrefs.SetInt("DC", 1);
        PlayerPrefs.SetInt("DC Complete", 0);
        PlayerPrefs.SetInt("DC Amount", 5);
        PlayerPrefs.SetInt("DC Reward", 50);
        PlayerPrefs.SetInt("Money", 0);
        PlayerPrefs.SetInt("DC Kills", 4);
        Host.Step();
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        PlayerPrefs.SetInt("DC Kills", 5);
        Host.Step();
        Host.Step();
        // Completing the challenge should also count one more daily challenge and show a single
        // notice.
        Assert.Equal(1, PlayerPrefs.GetInt("DC Complete"));
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
        Assert.Equal(1, PlayerPrefs.GetInt("Daily Challenges"));
        Assert.Equal(new[] { "DAILY CHALLENGE COMPLETE" }, Notices());

        // With T1 and T2 at 6, the test expects kind 6 to come up within 100 forced new days.
        // Setting "DoW" to 0 makes every step a new day.
        PlayerPrefs.SetInt("T1", 6);
        PlayerPrefs.SetInt("T2", 6);
        for (int i = 0; i < 100 && PlayerPrefs.GetInt("DC") != 6; i++)
        {
            PlayerPrefs.SetInt("DoW", 0);
            Host.Step();
        }
        Assert.Equal(6, PlayerPrefs.GetInt("DC"));
    }

    [Fact]
    public void EachKindOfDailyChallengeWaitsForItsGoal()
    {
        Open(() =>
        {
            new GameObject("Game Manager", typeof(GameManager)).GetComponent<GameManager>().enabled = false;
            Level.Base("Mothership", 8, Vector3.zero, 100);
            new GameObject("Quacky Duck Manager", typeof(QuackyDuckManager)).GetComponent<QuackyDuckManager>().enabled = false;
        });
        PlayerPrefs.SetInt("DC Amount", 5);
        PlayerPrefs.SetInt("DC Duck", 1);
        PlayerPrefs.SetInt("L12", 1);
        var board = new GameObject("Board");
        var finish = new GameObject("Finish");
        // Each case has a "before" that leaves its goal unmet and an "after" that meets it. For
        // the counters, 4 falls one short of "DC Amount" 5 and 5 meets it; kind 4 goes from level
        // 6 to 7. Kind 1 is covered by the other tests.
        var cases = new (int kind, Action before, Action after)[]
        {
            (0, () => board.tag = "Winning Board", () => Level.Troop("Mothership").health = Level.Troop("Mothership").maxHealth),
            (2, () => PlayerPrefs.SetInt("DB Gained", 4), () => PlayerPrefs.SetInt("DB Gained", 5)),
            (3, () => PlayerPrefs.SetInt("Money Gained", 4), () => PlayerPrefs.SetInt("Money Gained", 5)),
            (4, () => PlayerPrefs.SetInt("Level", 6), () => PlayerPrefs.SetInt("Level", 7)),
            (5, () => finish.tag = "Quacky Duck Finish", () => Make.Find<QuackyDuckManager>().points = 5),
            (6, () => PlayerPrefs.SetInt("DC1", 4), () => PlayerPrefs.SetInt("DC1", 5)),
        };
        // The mothership starts damaged, so kind 0 fails while it is at 1 health even though a
        // winning board exists, and passes once it is healed to full.
        Level.Troop("Mothership").health = 1;
        foreach (var c in cases)
        {
            PlayerPrefs.SetInt("DC", c.kind);
            PlayerPrefs.SetInt("DC Complete", 0);
            c.before();
            Host.Step();
            // Each kind must not complete one step early, or the "after" action proves nothing.
            Assert.True(PlayerPrefs.GetInt("DC Complete") == 0, "kind " + c.kind);
            c.after();
            Host.Step();
            Assert.True(PlayerPrefs.GetInt("DC Complete") == 1, "kind " + c.kind);
        }
        // Six cases, each completed once, make six daily challenges in all.
        Assert.Equal(6, PlayerPrefs.GetInt("Daily Challenges"));

        // 9 kills meet the goal of 5, yet with an object tagged "Achievement Board" present the
        // challenge is expected to stay incomplete.
        PlayerPrefs.SetInt("DC Complete", 0);
        PlayerPrefs.SetInt("DC Kills", 9);
        PlayerPrefs.SetInt("DC", 1);
        new GameObject("Open Board").tag = "Achievement Board";
        Host.Step();
        Assert.Equal(0, PlayerPrefs.GetInt("DC Complete"));
    }

    // The board in "Achievements": a manager with a Canvas, its cards and its stats panel.
    static void Board(AchievementManager a)
    {
        // The board's AchievementManager gets a Canvas here.
        a.gameObject.AddComponent<Canvas>();
        a.achievementGroups = new[] { Kills };
        // The "Veteran" card is not reached at tier 1 and is expected to show questionSprite.
        a.achievementGroups[0].images[1] = null;
        a.questionSprite = Make.Sprite("Question");
        // The checkmark is 360 by 360, but the completed daily card is expected at 90 by 90, so
        // the image is not left at the sprite's own size.
        a.checkmark = Make.Sprite("Checkmark", 360, 360);
        // "Cards" is created before "Stats", so Stats is the manager's child 1, which the board
        // test toggles.
        a.achievementParent = Host.Child(a.gameObject, "Cards").transform;
        Host.Child(a.gameObject, "Stats");
        a.dailyTime = Make.Text(a.gameObject, "Daily Time");
        a.kills = Make.Text(a.gameObject, "Kills", "ENEMIES KILLED: ");
        a.stars = Make.Text(a.gameObject, "Stars");
        a.upgrade = Make.Text(a.gameObject, "Upgrade");
        a.quackyDuck = Make.Text(a.gameObject, "Quacky");
        a.dCs = Make.Text(a.gameObject, "DCs");
        // The tier card comes from a prefab, while the daily card is a scene object that is filled
        // in place.
        a.amountAchievement = Card(Host.Prefab("Card"));
        a.dCAchievement = Card(new GameObject("Daily Card"));
        var stuff = Make.Find<StuffHolder>();
        // The tag lets tests and spawning code find a board that is already open.
        stuff.achievementBoard = Host.Prefab("Achievement Board");
        stuff.achievementBoard.tag = "Achievement Board";
    }

    /// <summary>
    /// The child names match the lookups the tests make with Find.
    /// </summary>
    static GameObject Card(GameObject card)
    {
        Host.Child(card, "Image", typeof(Image));
        foreach (var n in new[] { "Name", "Description", "DB Number" }) Make.Text(card, n);
        Host.Child(card, "DB Image", typeof(Image));
        return card;
    }

    [Fact]
    public void TheBoardShowsCardsStatsAndTheDailyChallenge()
    {
        Host.Reset();
        Host.Scene("Achievements", () => { Make.Core(Make.Troop("Duck", 1), Make.Troop("Ninja Duck", 2)); Board(Make.Find<AchievementManager>()); });
        PlayerPrefs.SetInt("Started", 1);
        PlayerPrefs.SetInt("DoW", DateTime.Now.Day);
        // At tier 1 with 7 kills, "Rookie" is reached and "Veteran" (10 kills) is still locked.
        PlayerPrefs.SetInt("Kill Tier", 1);
        PlayerPrefs.SetInt("Enemies Killed", 7);
        PlayerPrefs.SetInt("DC", 6);
        PlayerPrefs.SetInt("DC Amount", 5);
        PlayerPrefs.SetInt("DC Reward", 120);
        // With "DC Duck" at 1, the daily card is expected to name and show Ninja Duck.
        PlayerPrefs.SetInt("DC Duck", 1);
        Host.Open("Achievements");
        Host.Step();
        var a = Make.Find<AchievementManager>();
        var cards = a.achievementParent.Cast<Transform>().ToList();
        Assert.Equal(new[] { "Rookie", "Veteran" }, cards.Select(c => c.Find("Name").GetComponent<Text>().text).OrderBy(n => n));
        var veteran = cards.Single(c => c.Find("Name").GetComponent<Text>().text == "Veteran");
        Assert.Equal("Kill 10 enemies", veteran.Find("Description").GetComponent<Text>().text);
        Assert.Equal("Question", veteran.Find("Image").GetComponent<Image>().sprite.name);
        Assert.Equal("ENEMIES KILLED: 7", a.kills.text);
        // The stats panel starts hidden; OpenStats and CloseStats show and hide it.
        Assert.False(a.transform.GetChild(1).gameObject.activeSelf);
        Make.Find<ButtonManager>().OpenStats();
        Assert.True(a.transform.GetChild(1).gameObject.activeSelf);
        Make.Find<ButtonManager>().CloseStats();
        Assert.False(a.transform.GetChild(1).gameObject.activeSelf);
        Assert.StartsWith("NEW DAILY CHALLENGE IN ", a.dailyTime.text);

        var daily = a.dCAchievement.transform;
        Assert.Equal("Kill 5 enemies with Ninja Duck", daily.Find("Description").GetComponent<Text>().text);
        Assert.Equal("Ninja Duck", daily.Find("Image").GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("120", daily.Find("DB Number").GetComponent<Text>().text);
        // Once the daily challenge is marked complete, the next step swaps the card's description,
        // image and size.
        PlayerPrefs.SetInt("DC Complete", 1);
        Host.Step();
        Assert.Equal("Complete! Wait for the next challenge tomorrow!", daily.Find("Description").GetComponent<Text>().text);
        Assert.Equal("Checkmark", daily.Find("Image").GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(90, 90), ((RectTransform)daily.Find("Image")).sizeDelta);

        // Spawning twice must leave a single board.
        Make.Find<ButtonManager>().SpawnAchievementBoard();
        Make.Find<ButtonManager>().SpawnAchievementBoard();
        Assert.Single(GameObject.FindGameObjectsWithTag("Achievement Board"));
    }
}
