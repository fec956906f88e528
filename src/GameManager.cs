/*
 * Runs one battle: a countdown, then a timed loop that fills money up to a cap, spawns troops on
 * cooldown, sells capped upgrades and watches the bases, ending in a win or a loss screen. Start
 * applies stored upgrade levels from PlayerPrefs to speed, maxMoney and troop cooldowns.
 * FixedUpdate adds money and greys out buttons the player can't use, and SpawnTroop and
 * UpgradePoints spend that money. Update starts BeginningSequence once no DuckSelectionController
 * exists, and gameIsPlaying gates everything after that. WinSequence writes level progress,
 * rewards and a gold star to PlayerPrefs, while LoseSequence slows time and fades in the loss
 * board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Found in Start, and used to look up the prefabs and sprites that get instantiated.
    /// </summary>
    StuffHolder sH;
    public GameObject[] gameObjectsToMakeVisible;

    public float money;
    public float maxMoney;
    public float speed;
    public float moneyToUpgrade;

    /// <summary>
    /// Starts at 1 and stops at 5, so four purchases are possible.
    /// </summary>
    int upgrades = 1;

    public GameObject upgradeButton { get { return GameObject.Find("Upgrade Button"); } }
    public Text moneyCount;
    public bool gameIsPlaying;
    [HideInInspector]
    public bool started;

    /// <summary>
    /// The same array TroopHolder holds, and Troop must be a class for the foreach assignments to
    /// compile, so cooldown and spawnDelay changes made here are shared with TroopHolder.
    /// </summary>
    TroopHolder.Troop[] troops;
    public int additionalTroopCost;
    /// <summary>
    /// Once set by LoseSequence, Update keeps time at half speed and applies volumeAll to every
    /// audio source.
    /// </summary>
    bool losted;

    float volumeAll = 1;


    private void Start()
    {
        PlayerPrefs.SetInt("Paued", 0);
        upgradeButton.GetComponentInChildren<Text>().text = "$" + moneyToUpgrade.ToString();
        foreach (GameObject g in gameObjectsToMakeVisible)
            g.SetActive(false);
        troops = FindObjectOfType<TroopHolder>().troops;
        sH = FindObjectOfType<StuffHolder>();
        // Each stored level above 1 multiplies speed by 1.2, so U2 = 3 gives speed × 1.44.
        for (int i = PlayerPrefs.GetInt("U2"); i > 1; i--)
            speed *= 1.2f;
        if (PlayerPrefs.GetInt("U3") != 1)
            maxMoney += PlayerPrefs.GetInt("U3") * 50 - 50;
        if (PlayerPrefs.GetInt("U4") != 1)
            foreach (TroopHolder.Troop t in troops)
                t.cooldown /= PlayerPrefs.GetInt("U4") * 1.1f;
    }

    
    private void Update()
    {
        if (Input.GetKeyDown("f"))
        {
            // Pressing F sets money, its cap and income to 10000 and zeroes every cooldown.
            maxMoney = 10000;
            speed = 10000;
            money = 10000;
            foreach (TroopHolder.Troop t in troops)
                t.cooldown = 0;
        }
        if (losted)
        {
            
            // Checked every frame after a loss, so a pause board opened later is removed again and
            // time goes back to half speed.
            if (GameObject.FindGameObjectWithTag("Pause Board"))
            {
                Destroy(GameObject.FindGameObjectWithTag("Pause Board"));
                Time.timeScale = 0.50f;
            }
            foreach (AudioSource a in FindObjectsOfType<AudioSource>())
                a.volume = volumeAll;
        }
        // The started flag, set first thing in BeginningSequence, keeps it from being started
        // again on later frames.
        if (!started && !FindObjectOfType<DuckSelectionController>())
            StartCoroutine(BeginningSequence());

        if (!gameIsPlaying)
            return;
        moneyCount.text = "$" + Mathf.Floor(money) + "/" + maxMoney;
        // Stays true when no Enemy Base object exists, which also counts as a win.
        bool win = true;
        foreach (GameObject eD in GameObject.FindGameObjectsWithTag("Enemy Base"))
            if (eD.GetComponent<TroopBehavior>().health > 0)
                win = false;
        if (win)
            StartCoroutine(WinSequence());
        
        if (GameObject.Find("Mothership").GetComponent<TroopBehavior>().health <= 0 && gameIsPlaying)
            StartCoroutine(LoseSequence());
    }
    private void FixedUpdate()
    {
        if (!gameIsPlaying)
            return;
        AddMoneys();
        CheckCooldownAndMoney();        
    }

    public void SpawnTroop(int t, Vector3 p)
    {
        // t is 1-based, so t = 1 picks troops[0].
        TroopHolder.Troop tr = troops[t - 1];
        // Ground troops cost price plus additionalTroopCost and air troops cost price only, so
        // with price 100 and extra 20 a ground troop needs 120.
        if (tr.spawnDelay > 0 || ((!tr.airTroop && tr.price + additionalTroopCost > money) || (tr.airTroop && tr.price > money)))
            return;
        GameObject cDB = Instantiate(sH.cooldownBox, p, transform.rotation);//SLOT BOX
        // The slot box keeps the troop reference, presumably to show its cooldown.
        cDB.GetComponent<CooldownBoxBehavior>().troop = tr;
        cDB.transform.parent = GameObject.Find("Slot Holder").transform;
        cDB.transform.localScale = new Vector2(1, 1);
        if (!tr.airTroop)
            money -= tr.price + additionalTroopCost;
        else
            money -= tr.price;
        // CheckCooldownAndMoney counts this back down to zero before the troop can be spawned
        // again.
        tr.spawnDelay = tr.cooldown;
        GameObject s = Instantiate(tr.prefab);
        if (tr.airTroop)
            s.transform.position = GameObject.Find("Air Duck Pos").transform.position;
        else
            s.transform.position = GameObject.Find("Ground Duck Pos").transform.position;
        // Running total kept across sessions.
        PlayerPrefs.SetInt("Ducks Spawned", PlayerPrefs.GetInt("Ducks Spawned") + 1);

        //Boat Spawn
        if (!tr.airTroop && FindObjectOfType<BoatSelectionController>())
            FindObjectOfType<BoatSelectionController>().SpawnBoat(s.GetComponent<TroopBehavior>(), false);
    }
    public void UpgradePoints()
    {
        // Upgrading is blocked while the pause board is showing.
        if (GameObject.FindGameObjectWithTag("Pause Board"))
            return;
        if (money >= moneyToUpgrade && upgrades < 5)
        {
            money -= moneyToUpgrade;
            speed *= 1.2f;
            // The cost grows by half each time: 100, 150, 225, then 338 (Mathf.Round takes 337.5
            // to the even 338).
            moneyToUpgrade = Mathf.Round(moneyToUpgrade * 1.5f);
            maxMoney += 50;
            upgradeButton.GetComponentInChildren<Text>().text = "$" + moneyToUpgrade.ToString();
            upgrades++;
            if (upgrades >= 5)
            {
                // After the fourth upgrade the button is greyed, disabled and relabelled for good.
                upgradeButton.GetComponentInChildren<Image>().color = Color.gray;
                GameObject.Find("Max Text").GetComponentInChildren<Text>().enabled = true;
                upgradeButton.GetComponent<Button>().enabled = false;
                upgradeButton.transform.Find("Text").GetComponent<Text>().text = "NOPE.";
            }
        }
    }


    void CheckCooldownAndMoney()
    {
        foreach (TroopHolder.Troop t in troops)
        {
            if (t.spawnDelay > 0)
                t.spawnDelay -= 0.02f;
            if ((t.airTroop && t.price > money) || (!t.airTroop && t.price + additionalTroopCost > money) || t.spawnDelay > 0)
            {
                // Buttons are found by the prefab's name plus " Button", and troops with no such
                // object are skipped.
                if (GameObject.Find(t.prefab.name + " Button"))
                {
                    // The color is compared before it is set, so unchanged buttons are not written
                    // to every step.
                    if (GameObject.Find(t.prefab.name + " Button").GetComponent<Image>().color != Color.gray)
                        GameObject.Find(t.prefab.name + " Button").GetComponent<Image>().color = Color.gray;
                }
            }
            else if (GameObject.Find(t.prefab.name + " Button"))
            {
                if (GameObject.Find(t.prefab.name + " Button").GetComponent<Image>().color != Color.white)
                    GameObject.Find(t.prefab.name + " Button").GetComponent<Image>().color = Color.white;
            }
        }
        // Once upgrades are maxed, the button keeps its grey state.
        if (upgrades >= 5)
            return;
        // When money exactly equals the cost, neither branch runs and the button keeps its last
        // color.
        if (moneyToUpgrade > money && upgradeButton.GetComponent<Image>().color != Color.gray)
            upgradeButton.GetComponent<Image>().color = Color.gray;
        if (moneyToUpgrade < money && upgradeButton.GetComponent<Image>().color != Color.white)
            upgradeButton.GetComponent<Image>().color = Color.white;

    }
    void AddMoneys()
    {
        // Money can pass maxMoney by one step's gain before the next step clamps it, e.g. with
        // speed 1 each step adds 0.14 at normal time scale.
        if (Mathf.Floor(money) < maxMoney)
            money += 0.02f * Time.timeScale + 0.12f * speed;
        else
            money = maxMoney;
    }

    IEnumerator BeginningSequence()
    {
        started = true;
        yield return new WaitForSeconds(1.5f);        
        for (int i = 1; i <= 3; i++)
        {
            // One text object per beat, each one second apart.
            GameObject s = Instantiate(sH.readyText);
            if (i == 1)
                s.GetComponent<TextMesh>().text = "READY?";
            else if (i == 2)
                s.GetComponent<TextMesh>().text = "SET?";
            else if (i == 3)
                s.GetComponent<TextMesh>().text = "FIGHT!";
            yield return new WaitForSeconds(1);
        }
        foreach (GameObject g in gameObjectsToMakeVisible)
            g.SetActive(true);
        gameIsPlaying = true;
        if (GameObject.Find("Tutorial"))
        {
            GameObject.Find("Tutorial").GetComponent<Canvas>().enabled = true;
            GameObject.Find("Tutorial").GetComponentInChildren<SpriteRenderer>().enabled = true;
            // The tutorial pauses the game by setting the time scale to zero.
            Time.timeScale = 0f;
        }
    }

    IEnumerator WinSequence()
    {
        int level = PlayerPrefs.GetInt("Level");
        gameIsPlaying = false;
        FindObjectOfType<TouchControlCamera>().WinZoom(true);
        // L<level> counts how many times this level has been cleared.
        PlayerPrefs.SetInt("L" + level, PlayerPrefs.GetInt("L" + level) + 1);
        
        // Only on the first clear, any T<i> entry equal to 9 becomes 7, for i from 1 to the troop
        // count plus one.
        if (PlayerPrefs.GetInt("L" + level) == 1)
        {
            for (int i = 1; i <= FindObjectOfType<TroopHolder>().troops.Length + 1; i++)
            {
                if (PlayerPrefs.GetInt("T" + i) == 9)
                {
                    PlayerPrefs.SetInt("T" + i, 7);
                }
            }
        }
        if (FindObjectOfType<DuckUnlockNotif>())
        {
            foreach (GameObject g in FindObjectOfType<DuckUnlockNotif>().unlocks)
            {
                // Troops listed for unlock move from 6 to 7, and the notifier's unlock flag is
                // raised.
                if (PlayerPrefs.GetInt("T" + g.GetComponent<TroopBehavior>().troopNum.ToString()) == 6)
                {
                    PlayerPrefs.SetInt("T" + g.GetComponent<TroopBehavior>().troopNum.ToString(), 7);
                    FindObjectOfType<DuckUnlockNotif>().unlock = true;
                }
            }
        }

        // Integer math with a floor of a third: with 30 Duck Bux the first clear pays 90/3 = 30,
        // the second 90/4 = 22, and the fifth 90/7 = 12, which is raised to 10.
        int monInc = (PlayerPrefs.GetInt("Duck Bux") * 3) / (PlayerPrefs.GetInt("L" + level) + 2);
        if (monInc < PlayerPrefs.GetInt("Duck Bux") / 3)
            monInc = PlayerPrefs.GetInt("Duck Bux") / 3;
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + monInc);
        PlayerPrefs.SetInt("Money Gained", PlayerPrefs.GetInt("Money Gained") + monInc);        
        yield return new WaitForSeconds(.8f);
        GameObject winBoard = Instantiate(sH.winBoard);
        Canvas wBCanvas = winBoard.GetComponentInChildren<Canvas>();
        FindObjectOfType<SceneManager>().ButtonSounds();
        // The star is awarded only if the mothership ends at full health, and the gold star count
        // rises only the first time.
        if (GameObject.Find("Mothership").GetComponent<TroopBehavior>().health == GameObject.Find("Mothership").GetComponent<TroopBehavior>().maxHealth)
            if (PlayerPrefs.GetInt("L" + level + "S") == 0)
            {                
                PlayerPrefs.SetInt("L" + level + "S", 1);
                wBCanvas.transform.Find("Star").GetComponent<Image>().sprite = sH.goldStar;
                wBCanvas.transform.Find("Star Text").GetComponent<Text>().text = "Gold star collected!";
                PlayerPrefs.SetInt("Gold Stars", PlayerPrefs.GetInt("Gold Stars") + 1);
            }
            else
            {
                PlayerPrefs.SetInt("L" + level + "S", 1);
                wBCanvas.transform.Find("Star").GetComponent<Image>().sprite = sH.goldStar;
                wBCanvas.transform.Find("Star Text").GetComponent<Text>().text = "Gold star already collected.";
            }
        wBCanvas.worldCamera = Camera.main;
        
        // The board's parts appear one at a time, 0.8 scaled seconds apart.
        yield return new WaitForSeconds(.8f);
        wBCanvas.transform.Find("Level Text").gameObject.SetActive(true);        
        wBCanvas.transform.Find("Level Text").GetComponent<Text>().text = "LEVEL " + level + " CLEARED!";
        yield return new WaitForSeconds(.8f);
        wBCanvas.transform.Find("DB Text").gameObject.SetActive(true);
        yield return new WaitForSeconds(.8f);
        wBCanvas.transform.Find("Money Text").gameObject.SetActive(true);
        wBCanvas.transform.Find("Money Text").GetComponent<Text>().text = monInc.ToString();
        yield return new WaitForSeconds(.8f);
        wBCanvas.transform.Find("Star").gameObject.SetActive(true);
        wBCanvas.transform.Find("Star Text").gameObject.SetActive(true);
        wBCanvas.transform.Find("Done Button").gameObject.SetActive(true);
        FindObjectOfType<AchievementManager>().CheckAchievements();
    }
    IEnumerator edLoseSequence()
    {
        gameIsPlaying = false;
        FindObjectOfType<TouchControlCamera>().WinZoom(false);
        yield return new WaitForSeconds(.8f);
        GameObject loseBoard = Instantiate(sH.loseBoard);
        Canvas lBCanvas = loseBoard.GetComponentInChildren<Canvas>();
        lBCanvas.worldCamera = Camera.main;
    }

    void PlaySound()
    {
        AudioSource a = GetComponent<AudioSource>();
        a.Stop();
        a.Play();
    }

    IEnumerator LoopMusic()
    {
        yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length);
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    public IEnumerator ShowMoneyPanel()
    {
        GameObject.Find("Money Panel").GetComponent<Animator>().SetBool("Slide", true);
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("Money Panel").GetComponent<Animator>().SetBool("Slide", false);
    }

    public IEnumerator LoseSequence()
    {
        gameIsPlaying = false;        
        // This loop finishes within one call, so time drops to about half speed at once, not over
        // several frames.
        while (Time.timeScale > 0.5f)
            Time.timeScale -= Time.fixedDeltaTime * 2;
        losted = true;
        FindObjectOfType<TouchControlCamera>().WinZoom(false);        
        yield return new WaitForSeconds(0.3f);
        GameObject nextCanvas = Instantiate(sH.loseBoard);
        Image bgImg = nextCanvas.GetComponentInChildren<Image>();
        FindObjectOfType<SceneManager>().ButtonSounds();

        while (bgImg.color.a < 1)
        {
            // Alpha rises by 3 × deltaTime each frame, and deltaTime is scaled, so at half speed
            // the fade takes about two-thirds of a real second per unit of alpha.
            bgImg.color += new Color(0, 0, 0, 3 * Time.deltaTime);
            // Volume drops by the same amount, and Update copies it to every audio source.
            volumeAll -= 3 * Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(.75f);
        Text t1 = bgImg.transform.root.Find("YOU LOST.").GetComponent<Text>();
        while (t1.color.a < 1)
        {
            t1.color += new Color(0, 0, 0, 3 * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(.5f);
        Text t2 = bgImg.transform.root.Find("DAMN.").GetComponent<Text>();
        while (t2.color.a < 1)
        {
            t2.color += new Color(0, 0, 0, 3 * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(.5f);
        Button b1 = bgImg.transform.root.Find("Retry Button").GetComponent<Button>();
        Button b2 = bgImg.transform.root.Find("Give Up Button").GetComponent<Button>();
        b1.gameObject.SetActive(true);
        b2.gameObject.SetActive(true);
        while (b1.GetComponent<Image>().color.a < 1)
        {
            b1.GetComponent<Image>().color += new Color(0, 0, 0, 3 * Time.deltaTime);
            b2.GetComponent<Image>().color += new Color(0, 0, 0, 3 * Time.deltaTime);
            Text t = bgImg.transform.root.Find("Tip").GetComponent<Text>();
            t.color += new Color(0, 0, 0, 3 * Time.deltaTime);            
            yield return null;
        }
        // The buttons accept clicks only after they have fully faded in.
        b1.enabled = true;
        b2.enabled = true;
    }
}
