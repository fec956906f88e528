/*
 * Runs a daily challenge and a set of tiered achievements, with their progress and results kept in
 * PlayerPrefs keys. Start works only on the Canvas instance: it builds one board entry per
 * achievement tier, shows the current challenge and appends stored totals to the stat texts.
 * Update rolls a new challenge when the stored day differs from today's day of the month. It also
 * tests the challenge for completion while no achievement board is open, and switches the board
 * entry to its completed look. Completing a challenge or a tier adds its reward to "Money" and
 * starts ShowUnlockNotif, which waits for any notice already on screen before sliding in its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class AchievementManager : MonoBehaviour
{
    [System.Serializable]
    public class DailyChallenge
    {
        public string name;
        public string description;
        /// <summary>
        /// amounts and rewards are parallel arrays, and one rolled index picks from both; an empty
        /// amounts array means the challenge has no count and shows description with rewards[0].
        /// </summary>
        public int[] amounts;
        public int[] rewards;
        public Sprite image;

        /// <summary>
        /// action and noun wrap the rolled amount into the shown text, e.g. "Collect", 50 and "bux"
        /// give "Collect 50 bux".
        /// </summary>
        public string action;
        public string noun;
    }

    [System.Serializable]
    public class AchievementGroup
    {
        public string name;
        /// <summary>
        /// amounts, rewards, images and names are indexed by tier, with tier 1 at index 0, so the
        /// other arrays must be at least as long as amounts.
        /// </summary>
        public int[] amounts;
        public int[] rewards;
        public Sprite[] images;
        public string[] names;
        /// <summary>
        /// The short key holds how many tiers are already unlocked; the long key holds the running
        /// count that is compared against amounts.
        /// </summary>
        public string playerPrefNameShort;
        public string playerPrefNameLong;

        public string action;
        public string noun;
    }

    public Text dailyTime;
    public GameObject dCAchievement, amountAchievement, notification;
    public Transform achievementParent;
    int timeLeft;
    public Sprite questionSprite;
    public Sprite checkmark;

    public Text kills;
    public Text stars;
    public Text upgrade;
    public Text quackyDuck;
    public Text dCs;

    public DailyChallenge[] dailyChallenges;
    public AchievementGroup[] achievementGroups;

    void Start()
    {
        if (GetComponent<Canvas>())
        {
            SpawnAchievements();
            SetDCAchievement();

            kills.text += PlayerPrefs.GetInt("Enemies Killed");
            stars.text +=  PlayerPrefs.GetInt("Gold Stars");
            upgrade.text +=  PlayerPrefs.GetInt("Highest Upgrade");
            quackyDuck.text +=  PlayerPrefs.GetInt("Quacky Duck");
            dCs.text +=  PlayerPrefs.GetInt("Daily Challenges");
            transform.GetChild(1).gameObject.SetActive(false);
        }
    }
    void Update()
    {
        if (GetComponent<Canvas>())
        {
            SetDailyChallengeTime();
        }

        // Only the day of the month is stored under "DoW", so a new roll happens whenever that
        // number changes, including a month rollover such as 31 to 1.
        if (System.DateTime.Now.Date.Day != PlayerPrefs.GetInt("DoW"))
        {
            // With several managers in the scene, only the one on the Canvas rolls the challenge
            // and stores the day, so the draw happens once per day rather than once per manager.
            if (FindObjectsOfType<AchievementManager>().Length == 1 || (FindObjectsOfType<AchievementManager>().Length > 1 && 
                GetComponent<Canvas>()))
            {
                PlayerPrefs.SetInt("DoW", System.DateTime.Now.Date.Day);
                NewDailyChallenge();
            }
        }

        // Once "DC Complete" is 1 this stops calling the check, so a finished challenge is not
        // paid again by this loop; it is also skipped while the achievement board is open.
        if (PlayerPrefs.GetInt("DC Complete") == 0 && !GameObject.FindGameObjectWithTag("Achievement Board"))
        {
            CheckDailyChallenge();
        }

        // This runs every frame while the challenge is complete; SetNativeSize resets the size
        // before the divide by four, so the checkmark does not keep shrinking, and
        // NewDailyChallenge restores 90x90.
        if (GetComponent<Canvas>() && PlayerPrefs.GetInt("DC Complete") == 1)
        {            
            dCAchievement.transform.Find("Image").GetComponent<Image>().sprite = checkmark;
            dCAchievement.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            dCAchievement.transform.Find("Image").GetComponent<RectTransform>().sizeDelta /= 4;
            dCAchievement.transform.Find("Description").GetComponent<Text>().text = "Complete! Wait for the next challenge tomorrow!";
            dCAchievement.transform.Find("DB Number").gameObject.SetActive(false);
            dCAchievement.transform.Find("DB Image").gameObject.SetActive(false);
        }
    }

    public void NewDailyChallenge()
    {
        // Completion and the challenge counters are cleared before rolling, so progress from the
        // previous roll does not carry over.
        PlayerPrefs.SetInt("DC Complete", 0);

        if (dCAchievement)
        {
            // A child under Image is the troop picture that SetDCAchievement adds for challenge 6;
            // it is removed so the next draw starts empty.
            if (dCAchievement.transform.Find("Image").childCount == 1)
            {
                Destroy(dCAchievement.transform.Find("Image").GetChild(0).gameObject);
            }
            // This undoes the checkmark sizing applied in Update.
            dCAchievement.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(90, 90);
            dCAchievement.transform.Find("DB Number").gameObject.SetActive(true);
            dCAchievement.transform.Find("DB Image").gameObject.SetActive(true);
        }

        PlayerPrefs.SetInt("Money Gained", 0);
        PlayerPrefs.SetInt("DB Gained", 0);
        PlayerPrefs.SetInt("DC Kills", 0);
        // Keys DC0 to DC50 are the per-troop kill counters that challenge 6 reads as "DC" plus the
        // troop index.
        for (int i = 0; i <= 50; i++)
        {
            PlayerPrefs.SetInt("DC" + i, 0);
        }
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Length - 1.
        PlayerPrefs.SetInt("DC", Random.Range(0, dailyChallenges.Length));
        int d = PlayerPrefs.GetInt("DC");
        int v = Random.Range(0, dailyChallenges[d].amounts.Length);
        // With an empty amounts array, Random.Range(0, 0) returns 0, the reward comes from
        // rewards[0], and "DC Amount" keeps its previous value.
        if (dailyChallenges[d].amounts.Length > 0)
        {
            PlayerPrefs.SetInt("DC Reward", dailyChallenges[d].rewards[v]);
            PlayerPrefs.SetInt("DC Amount", dailyChallenges[d].amounts[v]);
        }
        else
        {
            PlayerPrefs.SetInt("DC Reward", dailyChallenges[d].rewards[0]);
        }

        // Challenge 6 needs a target troop. The loop rerolls until it finds a troop whose "T"
        // level (1-based key) is 5 or lower; it is skipped when none qualifies.
        if (d == 6)
        {
            int r = Random.Range(0, FindObjectOfType<TroopHolder>().troops.Length);
            bool anyOwned = false;
            for (int i = 1; i <= FindObjectOfType<TroopHolder>().troops.Length; i++)
            {
                anyOwned |= PlayerPrefs.GetInt("T" + i) <= 5;
            }
            while (anyOwned && PlayerPrefs.GetInt("T" + (r+1)) > 5)
            {
                r = Random.Range(0, FindObjectOfType<TroopHolder>().troops.Length);
            }
            // The stored index is 0-based, matching troops[...] and the "DC" kill keys; when no
            // troop qualifies, the first draw is kept.
            PlayerPrefs.SetInt("DC Duck", r);
        }

        if (GetComponent<Canvas>())
        {
            SetDCAchievement();
        }
    }

    void SetDCAchievement()
    {
        // The entry is built from the stored roll, so the same challenge shows across scene loads
        // until the next roll.
        int d = PlayerPrefs.GetInt("DC");
        if (dailyChallenges[d].amounts.Length > 0)
        {
            // With action "Kill", a stored amount of 20 and noun "monkeys", this gives "Kill 20
            // monkeys".
            dCAchievement.transform.Find("Description").GetComponent<Text>().text = dailyChallenges[d].action + " " + PlayerPrefs.GetInt("DC Amount") +
            " " + dailyChallenges[d].noun;
        }
        else
        {
            dCAchievement.transform.Find("Description").GetComponent<Text>().text = dailyChallenges[d].description;
        }
        dCAchievement.transform.Find("Image").GetComponent<Image>().sprite = dailyChallenges[d].image;
        dCAchievement.transform.Find("DB Number").GetComponent<Text>().text = "" + PlayerPrefs.GetInt("DC Reward");
        dCAchievement.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        // This runs only while the challenge is incomplete, so troop text and a picture are not
        // laid over the checkmark.
        if (d == 6 && PlayerPrefs.GetInt("DC Complete") == 0)
        {
            dCAchievement.transform.Find("Description").GetComponent<Text>().text = "Kill " + PlayerPrefs.GetInt("DC Amount") + " enemies with " +
              FindObjectOfType<TroopHolder>().troops[PlayerPrefs.GetInt("DC Duck")].prefab.name;

            GameObject picture = new GameObject("Picture", typeof(Image));
            Image pic = picture.GetComponent<Image>();
            pic.sprite = FindObjectOfType<TroopHolder>().troops[PlayerPrefs.GetInt("DC Duck")].prefab.GetComponentInChildren<SpriteRenderer>().sprite;

        pic.preserveAspect = true;
        pic.SetNativeSize();

            RectTransform rT = picture.GetComponent<RectTransform>();
            // These two checks shrink the native size to fit within 70 while keeping proportions:
            // 140x35 becomes 70x17.5, and 200x300 becomes 70x105 and then about 46.7x70.
            if (rT.sizeDelta.x > 70)
            {
                float scalar = 70 / rT.sizeDelta.x;
                rT.sizeDelta *= scalar;
            }
            if (rT.sizeDelta.y > 70)
            {
                float scalar = 70 / rT.sizeDelta.y;
                rT.sizeDelta *= scalar;
            }

            picture.transform.SetParent(dCAchievement.transform.Find("Image"));
            picture.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Each case matches the index stored in "DC", and an index outside 0 to 6 matches no case. The
    /// counters read here are raised during play; BuxBehavior adds to "DB Gained" and "Money
    /// Gained".
    /// </summary>
    public void CheckDailyChallenge()
    {
        switch (PlayerPrefs.GetInt("DC")) {
            case 0: //defend mothership
                // Without a GameManager there is no mothership to look up, so the check stops
                // here.
                if (!FindObjectOfType<GameManager>())
                {
                    return;
                }
                TroopBehavior mothership = GameObject.Find("Mothership").GetComponent<TroopBehavior>();

                if (GameObject.FindGameObjectWithTag("Winning Board") && mothership.health >= mothership.maxHealth)
                {
                    UnlockDailyAchievement();
                }
                break;
            case 1: //kill amount of monkeys
                if (PlayerPrefs.GetInt("DC Kills") >= PlayerPrefs.GetInt("DC Amount"))
                {
                    UnlockDailyAchievement();
                }
                break;
            case 2: //collect amount of bux
                if (PlayerPrefs.GetInt("DB Gained") >= PlayerPrefs.GetInt("DC Amount"))
                {
                    UnlockDailyAchievement();
                }
                break;
            case 3: //earn amount of money
                if (PlayerPrefs.GetInt("Money Gained") >= PlayerPrefs.GetInt("DC Amount"))
                {
                    UnlockDailyAchievement();
                }
                break;
            case 4: //beat your most recent level
                // This passes while a win board shows and "Level" is within five of the highest
                // unlocked level; with a highest of 12, level 7 or above passes.
                if (GameObject.FindGameObjectWithTag("Winning Board") && PlayerPrefs.GetInt("Level") >= LatestLevel() - 5)
                {
                    UnlockDailyAchievement();
                }
                break;
            case 5: //get x points in quacky duck
                if (GameObject.FindGameObjectWithTag("Quacky Duck Finish") && FindObjectOfType<QuackyDuckManager>().points >= PlayerPrefs.GetInt("DC Amount"))
                {
                    UnlockDailyAchievement();
                }
                break;
            case 6: //kill x monkeys with specific duck
                // This reads the chosen troop's kill counter, e.g. index 3 reads "DC3".
                if (PlayerPrefs.GetInt("DC" + PlayerPrefs.GetInt("DC Duck")) >= PlayerPrefs.GetInt("DC Amount"))
                {
                    UnlockDailyAchievement();
                }
                break;
        }
    }

    /// <summary>
    /// Returns the highest i from 1 to 29 whose "L" key is above zero, or 0 when there is none.
    /// </summary>
    int LatestLevel()
    {
        int highestLevel = 0;
        for (int i = 1; i < 30; i++)
        {
            if (PlayerPrefs.GetInt("L" + i) > 0)
            {
                highestLevel = i;
            }
        }
        return highestLevel;
    }
    void SetDailyChallengeTime()
    {
        // This gives the seconds until the next local midnight; 3725 gives h 1, m 62 - 60 = 2 and
        // s 5, shown unpadded as "1:2:5".
        int secondsToMidnight = (int)((System.DateTime.Now.AddDays(1).Date - System.DateTime.Now).TotalSeconds);
        int h = secondsToMidnight / (60 * 60); // convert to hours
        int m = secondsToMidnight / 60 - (h * 60); // convert to minutes
        int s = secondsToMidnight % 60; // convert to seconds 
        dailyTime.text = "NEW DAILY CHALLENGE IN " + h + ":" + m + ":" + s;
    }

    /// <summary>
    /// Scans keys U1 to U4 and ignores any value above 5, so the result lies between 0 and 5.
    /// </summary>
    int FindHighestUpgrade()
    {
        int upgrade = 0;
        for (int i = 1; i < 5; i++)
        {
            if (PlayerPrefs.GetInt("U" + i) <= 5 && PlayerPrefs.GetInt("U" + i) > upgrade)
            {
                upgrade = PlayerPrefs.GetInt("U" + i);
            }
        }
        return upgrade;
    }

    void UnlockDailyAchievement()
    {
        // This is set first so that Update stops calling CheckDailyChallenge from the next frame
        // on.
        PlayerPrefs.SetInt("DC Complete", 1);
        int d = PlayerPrefs.GetInt("DC");
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + PlayerPrefs.GetInt("DC Reward"));
        StartCoroutine(ShowUnlockNotif(dailyChallenges[d].image, PlayerPrefs.GetInt("DC Reward"), "DAILY CHALLENGE COMPLETE"));
        // The "Daily Challenges" total is raised before CheckAchievements, so a group counting
        // that key can unlock in the same call.
        PlayerPrefs.SetInt("Daily Challenges", PlayerPrefs.GetInt("Daily Challenges") + 1);
        CheckAchievements();
    }

    void SpawnAchievements()
    {
        // Groups and tiers are walked in reverse so that the sibling moves below leave locked
        // tiers in ascending order.
        for (int i = achievementGroups.Length; i > 0; i--)
        {
            AchievementGroup aG = achievementGroups[i - 1];
            for (int j = aG.amounts.Length; j > 0; j--)
            {
                GameObject achievement = Instantiate(amountAchievement, achievementParent);
                achievement.transform.Find("Image").GetComponent<Image>().sprite = aG.images[j - 1] ? aG.images[j - 1] : questionSprite;
                achievement.transform.Find("Name").GetComponent<Text>().text = aG.names[j - 1];
                achievement.transform.Find("Description").GetComponent<Text>().text = aG.action + " " + aG.amounts[j - 1] + " " + aG.noun;
                achievement.transform.Find("DB Number").GetComponent<Text>().text = "" + aG.rewards[j - 1];
                achievement.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                // Tier j is locked while the short key holds fewer than j. Each locked entry moves
                // to sibling index 3 and pushes earlier moves down, so locked tiers 3, 2 and 1 end
                // up ordered 1, 2, 3.
                if (PlayerPrefs.GetInt(aG.playerPrefNameShort) < j)
                {
                    achievement.transform.SetSiblingIndex(3);
                    // Locked tiers of groups whose name contains "Area" show the question sprite
                    // instead of their image.
                    if (aG.name.Contains("Area"))
                    {
                        achievement.transform.Find("Image").GetComponent<Image>().sprite = questionSprite;
                    }
                }
            }
        }
    }
    public void CheckAchievements()
    {
        // The stored highest upgrade is refreshed first, so a group reading "Highest Upgrade" sees
        // the current value.
        PlayerPrefs.SetInt("Highest Upgrade", FindHighestUpgrade());

        foreach (AchievementGroup aG in achievementGroups)
        {
            // A null entry returns from the whole method, so groups after it are not checked in
            // that call.
            if (aG == null)
            {
                return;
            }
            for (int i = 1; i <= aG.amounts.Length; i++)
            {
                // Only the tier right after those unlocked can pass, but the short key rises
                // inside the loop. So one call can unlock several tiers: amounts 10, 50 and 100
                // with short 0 and long 60 unlock tiers 1 and 2.
                if (PlayerPrefs.GetInt(aG.playerPrefNameShort) == i - 1 && PlayerPrefs.GetInt(aG.playerPrefNameLong) >= aG.amounts[i - 1])
                {
                    print(aG.playerPrefNameLong + i + " unlocked, rewarded " + aG.rewards[i - 1] + " duck bucks");
                    PlayerPrefs.SetInt(aG.playerPrefNameShort, i);
                    PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + aG.rewards[i - 1]);
                    StartCoroutine(ShowUnlockNotif(aG.images[i - 1], aG.rewards[i - 1], aG.names[i - 1]));
                }
            }
        }
    }
    IEnumerator ShowUnlockNotif(Sprite image, int reward, string name)
    {
        // The coroutine waits while any object tagged "Achievement Notif" exists, so later unlocks
        // queue behind the one showing.
        while (GameObject.FindGameObjectsWithTag("Achievement Notif").Length > 0)
        {
            yield return null;
        }
        GameObject notif = Instantiate(notification);
        RectTransform rT = notif.transform.GetChild(0).GetComponent<RectTransform>();
        // The panel starts at y 500, the height it slides in from and goes back to.
        rT.localPosition = new Vector2(0, 500);
        notif.transform.GetChild(0).Find("Text").GetComponent<Text>().text = name;
        notif.transform.GetChild(0).Find("Reward").GetComponent<Text>().text = "+" + reward + " DUCK BUCKS";
        notif.transform.GetChild(0).Find("Image").GetComponent<Image>().sprite = image;

        // Only the daily challenge's own notice gets the troop picture of challenge 6.
        if (PlayerPrefs.GetInt("DC") == 6 && name == "DAILY CHALLENGE COMPLETE")
        {
            GameObject picture = new GameObject("Picture", typeof(Image));
            Image pic = picture.GetComponent<Image>();
            pic.sprite = FindObjectOfType<TroopHolder>().troops[PlayerPrefs.GetInt("DC Duck")].prefab.GetComponentInChildren<SpriteRenderer>().sprite;
            pic.preserveAspect = true;
            pic.SetNativeSize();
            rT = picture.GetComponent<RectTransform>();
            // This uses the same fit-to-size scaling as the board picture, with a limit of 60.
            if (rT.sizeDelta.x > 60)
            {
                float scalar = 60 / rT.sizeDelta.x;
                rT.sizeDelta *= scalar;
            }
            if (rT.sizeDelta.y > 60)
            {
                float scalar = 60 / rT.sizeDelta.y;
                rT.sizeDelta *= scalar;
            }
            picture.GetComponent<RectTransform>().SetParent(notif.transform.GetChild(0).Find("Image"));
            picture.transform.localPosition = Vector3.zero;
        }

        rT = notif.transform.GetChild(0).GetComponent<RectTransform>();
        // The panel moves 5 units per frame, so its speed follows the frame rate. It stops at y
        // 280, holds for two seconds, then rises back to 500 before the object is destroyed.
        while (rT.localPosition.y > 280)
        {
            rT.Translate(-rT.up * 5);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(2f);

        while (rT.localPosition.y < 500)
        {

            rT.Translate(rT.up * 5);
            yield return new WaitForEndOfFrame();
        }
        Destroy(notif);
    }
}
