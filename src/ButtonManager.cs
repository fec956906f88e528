/*
 * Drives the game's menus and in-game buttons: each public method is meant to be hooked to a UI
 * button and either asks the cached SceneManager component to load a named scene or reads and
 * writes PlayerPrefs keys such as "Money", "T"+n, "U"+n and "Sound". Update runs every frame to
 * keep the mute icon in step with "Sound", to handle the Escape key, and to slide the "Backboard"
 * toward the page chosen by NextPage and PreviousPage. Pausing and unpausing share Time.timeScale,
 * the "Paued" key and the GameManager audio volume, so PauseGame, UnpauseGame and ReplayLevel must
 * set them consistently. Most lookups go through FindObjectOfType or GameObject.Find by name, so
 * the named objects must exist in the current scene.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class ButtonManager : MonoBehaviour
{
    /// <summary>
    /// Current page of the paged board; starts at 1 to match the object "Page 1", and Update uses
    /// it to pick the Backboard's target.
    /// </summary>
    private int pageNum = 1;

    /// <summary>
    /// Cached in Start; the scene-change methods call through it, so they rely on Start having
    /// already run.
    /// </summary>
    private SceneManager sM;

    public Sprite unmuted;
    public Sprite muted;
    public GameObject muteButton;

    void Start()
    {
        if (muteButton)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the muted icon shows until
            // "Sound" has been set to 1.
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                muteButton.GetComponent<Image>().sprite = muted;
            }
            else
            {
                muteButton.GetComponent<Image>().sprite = unmuted;
            }
        }
        sM = FindObjectOfType<SceneManager>();
    }

    private void Update()
    {
        // Repeated every frame so the icon follows ToggleMute, which only writes the preference
        // and never touches the sprite.
        if (muteButton)
        {
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                muteButton.GetComponent<Image>().sprite = muted;
            }
            else
            {
                muteButton.GetComponent<Image>().sprite = unmuted;
            }
        }

        //get back
        if (IsPressingBack())
        {
            // Unpausing sets timeScale to 1, so the pause check is an else: one press either
            // resumes or pauses.
            if (Time.timeScale == 0)
            {
                UnpauseGame();
            }
            else if (FindObjectOfType<GameManager>() && Time.timeScale == 1)
            {
                PauseGame();
            }
            // These checks are not exclusive: after pausing or unpausing, the same Escape press
            // can still leave to the menu or quit on the title screen.
            if (GameObject.Find("Leave Button"))
            {
                GoToMenu();
            }
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Title Screen")
            {
                Application.Quit();
            }
        }

        GameObject backBoard = GameObject.Find("Backboard");
        // Sliding only runs while exactly one ButtonManager exists, the same condition NextPage
        // and PreviousPage use before changing pageNum.
        if (backBoard && FindObjectsOfType<ButtonManager>().Length <= 1)
        {
            if (backBoard.transform.localPosition.x != GameObject.Find("Page " + pageNum).transform.localPosition.x) //this makes it so this doesnt run when we're done.
            {
                // Moves a fraction deltaTime*5 of the remaining distance each frame, so at 60 fps
                // about 8% of the gap is closed per frame, easing out as it nears the page.
                backBoard.transform.localPosition = Vector3.Lerp(backBoard.transform.localPosition, GameObject.Find("Page " + pageNum).transform.localPosition, Time.deltaTime * 5);
            }
        }
    }

    private void OnApplicationPause()
    {
        // Pauses only when a GameManager is present and time is running, the same test the Escape
        // handler uses.
        if (FindObjectOfType<GameManager>() && Time.timeScale == 1)
        {
            PauseGame();
        }
    }

    public void GoToLevelSelection()
    {
        // Time is restored first so the next scene does not start frozen after leaving from the
        // pause board.
        Time.timeScale = 1;
        // Level 25 with "L25" equal to 1 goes to "Credits"; any other scene, or "L25" unset, goes
        // to "Play!".
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level 25" && PlayerPrefs.GetInt("L25") == 1)
        {
            sM.GetLevelReady("Credits");
        }
        else
        {
            sM.GetLevelReady("Play!");
        }
    }

    public void GoToMenu()
    {
        Time.timeScale = 1;
        sM.GetLevelReady("Title Screen");
    }

    public void GoToShop()
    {
        // Opening the shop resets the "New Ducks" counter to 0.
        PlayerPrefs.SetInt("New Ducks", 0);
        sM.GetLevelReady("Shop");
    }

    public void GoToMechanic()
    {
        sM.GetLevelReady("Mechanic");
    }

    public void GoToMinigames()
    {
        sM.GetLevelReady("Quacky Duck");
    }

    public void GoToAchievements()
    {
        sM.GetLevelReady("Achievements");
    }

    public void GoToNewScene()
    {
        sM.GetLevelReady("New Scene");
    }

    public void ReplayLevel()
    {
        Time.timeScale = 1;
        // Undoes the 0.3 volume set by PauseGame before the reload; the check lets this also run
        // in scenes without a GameManager.
        if (FindObjectOfType<GameManager>())
        {
            FindObjectOfType<GameManager>().GetComponent<AudioSource>().volume = 1;
        }
        // Reloads whichever scene is active, so Area2 and Area3 use this to restart with their new
        // preferences.
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        sM.GetLevelReady(sceneName);
    }

    public void CloseBoard()
    {
        Time.timeScale = 1;
        // The animator plays its closing state while the root object is kept alive for one more
        // second before being destroyed.
        GetComponentInParent<Animator>().SetBool("closed", true);
        //get rid of the board
        Destroy(transform.root.gameObject, 1);
    }

    public void GoToGame()
    {
        // Builds the scene name from the saved level, so "Level" = 7 loads "Level 7".
        sM.GetLevelReady("Level " + PlayerPrefs.GetInt("Level"));
    }

    public void GoToAlmanac()
    {
        sM.GetLevelReady("Almanac");
    }

    public void UpgradePoints()
    {
        FindObjectOfType<GameManager>().UpgradePoints();
    }

    public void UpgradePointsMulti()
    {
        MultiplayerPlayerController[] players = FindObjectsOfType<MultiplayerPlayerController>();
        foreach (MultiplayerPlayerController PC in players)
        {
            if (PC.isActiveAndEnabled)
            {
                PC.UpgradePoints();
            }
        }
    }

    public void Closetut()
    {
        Time.timeScale = 1;
        Destroy(GameObject.Find("Tutorial"));
    }

    public void StartGame()
    {
        bool yep = false;
        //at least one slot must have an assignment
        for (int i = 1; i <= 6; i++)
        {
            // Each of "Slot 1" to "Slot 6" must exist; one slot with a duckButton is enough to
            // start.
            if (GameObject.Find("Slot " + i).GetComponent<SlotScript>().duckButton)
            {
                yep = true;
            }
        }
        if (yep == false)
        {
            // The warning box is created and scheduled for removal after 3 seconds, and the game
            // does not start.
            Destroy(Instantiate(FindObjectOfType<StuffHolder>().warningBox), 3);
            return;
        }
        GameObject bossGameObject = GameObject.Find("Final Boss(Clone)");
        // A boss already placed in the scene stays idle until the player starts, when its Animator
        // and TroopBehavior are switched on.
        if (bossGameObject)
        {
            bossGameObject.GetComponent<Animator>().enabled = true;
            bossGameObject.GetComponent<TroopBehavior>().enabled = true;
        }
        // Removing the selection controller closes the selection screen and lets play begin.
        Destroy(FindObjectOfType<DuckSelectionController>().gameObject);
    }

    public void NextPage()
    {
        if (FindObjectsOfType<ButtonManager>().Length > 1)
        {
            //if there is more than 1 manager then this should do nothing
            return;
        }
        // Only moves if the next page object exists, so pageNum never points past the last page;
        // Update then slides the Backboard toward it.
        if (GameObject.Find("Page " + (pageNum + 1)))
        {

            GameObject.Find("Arrow_Left").GetComponent<Button>().interactable = true;
            GameObject.Find("Arrow_Left").GetComponent<Image>().color = new Color(255, 255, 255, 1);
            GameObject.Find("Arrow_Right").GetComponent<Button>().interactable = false;
            GameObject.Find("Arrow_Right").GetComponent<Image>().color = new Color(255, 255, 255, .5f);
            pageNum += 1;

            // Clearing the selection keeps a duck chosen on one page from staying selected on
            // another.
            FindObjectOfType<DuckSelectionController>().selected = null;
        }
    }

    public void PreviousPage()
    {
        if (FindObjectsOfType<ButtonManager>().Length > 1)
        {
            //if there is more than 1 manager then this should do nothing
            return;
        }
        // Mirrors NextPage: only moves back if "Page " + (pageNum - 1) exists, so the page number
        // never drops below the first page.
        if (GameObject.Find("Page " + (pageNum - 1)))
        {
            GameObject.Find("Arrow_Right").GetComponent<Button>().interactable = true;
            GameObject.Find("Arrow_Right").GetComponent<Image>().color = new Color(255, 255, 255, 1);
            GameObject.Find("Arrow_Left").GetComponent<Button>().interactable = false;
            GameObject.Find("Arrow_Left").GetComponent<Image>().color = new Color(255, 255, 255, .5f);
            pageNum -= 1;

            FindObjectOfType<DuckSelectionController>().selected = null;
        }
    }

    public void BuyDuck()
    {
        //instance of button
        GameObject bttn = FindObjectOfType<ShopManager>().selected;
        // Troop numbers are 1-based, so troopNumber 3 reads troops[2].
        int troopNum = bttn.GetComponent<DuckShopButton>().troopNumber;
        TroopHolder.Troop holderTroop = FindObjectOfType<TroopHolder>().troops[troopNum - 1];

        // With Money 100 and shopPrice 60, the purchase goes through and leaves 40; with Money 50
        // it fails and nothing is written.
        if (PlayerPrefs.GetInt("Money") >= holderTroop.shopPrice)
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - holderTroop.shopPrice);
            // "T"+n set to 1 marks the troop as owned at level 1, the starting point UpgradeDuck
            // raises toward 5.
            PlayerPrefs.SetInt("T" + troopNum, 1);
            // Also writes 0 to a key named after the button's parent object.
            PlayerPrefs.SetInt(bttn.transform.parent.gameObject.name, 0);

            // The bought slot is hidden and no longer clickable, and its price tag is swapped for
            // the sold-out sign.
            bttn.GetComponent<Image>().enabled = false;
            bttn.GetComponent<BoxCollider>().enabled = false;
            bttn.transform.Find("Price Tag").gameObject.SetActive(false);
            bttn.transform.Find("SOLD OUT").gameObject.SetActive(true);

            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, 0, 10), Quaternion.identity);
            text.GetComponent<TextMesh>().text = holderTroop.prefab.name + " Bought!";

            // Clearing the selection stops the same button being bought a second time.
            FindObjectOfType<ShopManager>().selected = null;
        }
        else
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, 0, 10), Quaternion.identity);
            text.GetComponent<TextBehavior>().SetupText("NOT ENOUGH BUX!", 150);
            // The failure message is removed after one second.
            Destroy(text, 1);
        }
        // Runs after success or failure, so every SpawnButton rechecks its bought state against
        // the new preferences.
        SpawnButton[] buttons = FindObjectsOfType<SpawnButton>();
        foreach (SpawnButton ourbutton in buttons)
        {
            ourbutton.CheckIfBought();
        }
    }

    public void ShowDuckInfo()
    {
        // Returns at once while a board tagged "Pause Board" is open.
        if (GameObject.FindGameObjectWithTag("Pause Board"))
        {
            return; //no more
        }

        GameObject board = Instantiate(FindObjectOfType<StuffHolder>().infoBox);
        board.GetComponentInChildren<Canvas>().worldCamera = Camera.main;
        // Needs ShopManager.selected to be set; the info box is told which troop to describe by
        // its 1-based number.
        board.GetComponentInChildren<InfoBoxController>().troopNumber = FindObjectOfType<ShopManager>().selected.GetComponentInChildren<DuckShopButton>().troopNumber;
    }

    public void ShowDuckInfoUpgrader()
    {
        // Unlike ShowDuckInfo, this returns early when nothing is selected.
        if (!FindObjectOfType<DuckSelectionController>().selected)
        {
            return; //nothing selected
        }
        GameObject board = Instantiate(FindObjectOfType<StuffHolder>().infoBox);
        board.GetComponentInChildren<Canvas>().worldCamera = Camera.main;
        board.GetComponentInChildren<InfoBoxController>().troopNumber = FindObjectOfType<DuckSelectionController>().selected.GetComponentInChildren<SpawnButton>().troopNumber;
    }

    public void UpgradeDuck()
    {
        GameObject bttn = FindObjectOfType<DuckSelectionController>().selected;
        if (bttn == null)
        {
            return;
        }
        int troopNum = bttn.GetComponent<SpawnButton>().troopNumber;
        TroopHolder.Troop holderTroop = FindObjectOfType<TroopHolder>().troops[troopNum - 1];

        // Troop level is capped at 5; at the cap nothing is charged and the achievement check is
        // skipped.
        if (PlayerPrefs.GetInt("T" + troopNum) == 5)
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, 0, 10), Quaternion.identity);
            text.GetComponent<TextMesh>().text = "ALREADY MAXED!";
            return;
        }
        // upgradePrice is recomputed each frame by TroopHolder while the Shop scene is active;
        // success raises the level by one, e.g. "T4" from 2 to 3, and subtracts that price.
        if (PlayerPrefs.GetInt("Money") >= holderTroop.upgradePrice)
        {
            PlayerPrefs.SetInt("T" + troopNum, PlayerPrefs.GetInt("T" + troopNum) + 1);
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - holderTroop.upgradePrice);
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, 0, 10), Quaternion.identity);
            text.GetComponent<TextMesh>().text = "UPGRADED!";
        }
        else
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, 0, 10), Quaternion.identity);
            text.GetComponent<TextMesh>().text = "NOT ENOUGH BUX!";
        }

        // Achievements are rechecked after both a successful and a failed upgrade.
        FindObjectOfType<AchievementManager>().CheckAchievements();
    }

    public void UpgradeBase()
    {
        UpgradeButton button = FindObjectOfType<UpgradeManager>().selected.GetComponent<UpgradeButton>();
        if (button == null)
        {
            return;
        }
        int upgradeNum = button.upgradeNumber;
        // Base upgrades use "U"+n keys with the same cap of 5 as troops, but take their price from
        // the selected UpgradeButton.
        if (PlayerPrefs.GetInt("U" + upgradeNum) == 5)
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, -8, 10), Quaternion.identity);
            text.GetComponent<TextBehavior>().SetupText("ALREADY MAXED!", 300);
            return;
        }
        if (PlayerPrefs.GetInt("Money") >= button.upgradePrice)
        {
            PlayerPrefs.SetInt("U" + upgradeNum, PlayerPrefs.GetInt("U" + upgradeNum) + 1);
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - button.upgradePrice);
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, -8, 10), Quaternion.identity);
            text.GetComponent<TextBehavior>().SetupText("UPGRADED", 300);
        }
        else
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().readyText, new Vector3(Camera.main.transform.position.x, -8, 10), Quaternion.identity);
            text.GetComponent<TextBehavior>().SetupText("NOT ENOUGH BUX", 300);
        }

        FindObjectOfType<AchievementManager>().CheckAchievements();
    }

    public void UnpauseGame()
    {
        Destroy(GameObject.FindGameObjectWithTag("Pause Board"));
        // Clears the pause flag set by PauseGame; the key name is used as written.
        PlayerPrefs.SetInt("Paued", 0);
        Time.timeScale = 1;
        FindObjectOfType<GameManager>().GetComponent<AudioSource>().volume = 1;
    }

    public void PauseGame()
    {
        // The pause board is always shown, but time is stopped only when no NetworkManager exists.
        GameObject board = Instantiate(FindObjectOfType<StuffHolder>().pauseBoard);
        board.GetComponent<Canvas>().worldCamera = Camera.main;
        FindObjectOfType<SceneManager>().ButtonSounds();

        if (!FindObjectOfType<NetworkManager>())
        {
            PlayerPrefs.SetInt("Paued", 1);
            // With timeScale 0 the Escape handler treats the next press as an unpause.
            Time.timeScale = 0;
            // Music is lowered to 0.3 while paused, then restored to 1 by UnpauseGame or
            // ReplayLevel.
            FindObjectOfType<GameManager>().GetComponent<AudioSource>().volume = 0.3f;
        }
    }

    public void CloseUpgrade()
    {
        GameObject.Find("Upgrader").GetComponent<Animator>().SetBool("closed", true);
    }

    public void CloseInfo()
    {
        // Like CloseBoard, the closing animation is started and the root object is destroyed
        // shortly after, here after 0.5 seconds.
        FindObjectOfType<InfoBoxController>().GetComponentInParent<Animator>().SetBool("closed", true);
        //get rid of the board
        Destroy(FindObjectOfType<InfoBoxController>().transform.root.gameObject, .5f);
    }

    public void GiveBux()
    {
        // Sets Money to 50000 and writes 1 to "T", "L" and "L…S" keys for i from 1 to
        // troops.Length + 1; with 20 troops, keys 1 to 21 are written.
        PlayerPrefs.SetInt("Money", 50000);
        for (int i = 1; i <= FindObjectOfType<TroopHolder>().troops.Length + 1; i++)
        {
            PlayerPrefs.SetInt("T" + i, 1);
            PlayerPrefs.SetInt("L" + i, 1);
            PlayerPrefs.SetInt("L" + i + "S", 1);
        }
    }

    public void Give10Bux()
    {
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 10);
    }

    private bool IsPressingBack()
    {
        // True only on the frame Escape goes down, so holding the key fires once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return true;
        }
        return false;
    }

    public void ResetGame()
    {
        // Resetting is handed to the SceneManager component's SetPlayerPrefs.
        FindObjectOfType<SceneManager>().SetPlayerPrefs();

    }

    public void Area2()
    {
        // Resets progress, then writes a fixed set of money, level and troop keys before reloading
        // the current scene.
        ResetGame();
        PlayerPrefs.SetInt("Money", 133);
        for (int i = 1; i <= 3; i++) //unlocks 1, 2, and 3
        {
            PlayerPrefs.SetInt("L" + i + "S", 1);
        }
        for (int i = 1; i <= 5; i++) //1 -5 beaten
        {
            PlayerPrefs.SetInt("L" + i, 1);
        }
        PlayerPrefs.SetInt("T2", 1);
        PlayerPrefs.SetInt("T3", 1);
        PlayerPrefs.SetInt("T15", 1);
        PlayerPrefs.SetInt("T7", 7);
        PlayerPrefs.SetInt("T8", 7);
        PlayerPrefs.SetInt("T9", 7);
        ReplayLevel();
    }

    public void Area3()
    {
        ResetGame();
        FindObjectOfType<SceneManager>().SetPlayerPrefs();
        PlayerPrefs.SetInt("Money", 239);
        for (int i = 1; i <= 5; i++) //unlocks 1 - 5
        {
            PlayerPrefs.SetInt("L" + i + "S", 1);
        }
        for (int i = 1; i <= 10; i++) //1 - 10 beaten
        {
            PlayerPrefs.SetInt("L" + i, 1);
        }
        PlayerPrefs.SetInt("T1", 3);
        PlayerPrefs.SetInt("T2", 2);
        PlayerPrefs.SetInt("T3", 2);
        PlayerPrefs.SetInt("T15", 2);
        PlayerPrefs.SetInt("T7", 2);
        PlayerPrefs.SetInt("T8", 1);
        PlayerPrefs.SetInt("T9", 1);
        PlayerPrefs.SetInt("T16", 1);
        PlayerPrefs.SetInt("T17", 1);
        PlayerPrefs.SetInt("T5", 7);
        PlayerPrefs.SetInt("T6", 7);
        PlayerPrefs.SetInt("T14", 7);
        PlayerPrefs.SetInt("T18", 7);
        PlayerPrefs.SetInt("T21", 7);
        PlayerPrefs.SetInt("U2", 2);
        ReplayLevel();
    }

    public void GoToMulti()
    {
        sM.GetLevelReady("Multiplayer Setup");
    }

    public void DestroyFirstSetup() //only multiplayer level
    {
        bool yeah = false;
        for (int i = 1; i <= 6; i++) //see if we have some ducks in the slots
        {
            // A slot counts as filled only when it has exactly one child.
            if (GameObject.Find("Slot " + i).transform.childCount == 1)
            {
                yeah = true;
            }
        }
        if (!yeah) //if theres no ducks
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().warningBox);
            text.transform.GetChild(0).GetComponentInChildren<Text>().text = "YOU MUST HAVE AT LEAST ONE DUCK.";
            Destroy(text, 2);
            return;
        }
        // A player name is also required; each failure shows its message for 2 seconds and stays
        // on the first setup step.
        if (GameObject.Find("Name").transform.Find("Field").GetComponent<Text>().text == string.Empty)
        {
            GameObject text = Instantiate(FindObjectOfType<StuffHolder>().warningBox);
            text.transform.GetChild(0).GetComponentInChildren<Text>().text = "INPUT A NAME.";
            Destroy(text, 2);
            return;
        }
        GameObject.Find("SecondSetup").GetComponent<Canvas>().enabled = true;
        Destroy(GameObject.Find("FirstSetup"));

        // Called only after "FirstSetup" is removed and the second setup canvas is shown.
        FindObjectOfType<UpgradeManager>().SetSlotUpgradeStuff();
    }

    public void DestroySecondSetup() //only multiplayer level
    {
        Destroy(GameObject.Find("SecondSetup"));
        // Without a NetworkManager, closing the second setup is all that happens.
        if (!FindObjectOfType<NetworkManager>())
        {
            //if this is singleplayer
            return;
        }
        MultiplayerPlayerController[] players = FindObjectsOfType<MultiplayerPlayerController>();
        foreach (MultiplayerPlayerController PC in players)
        {
            if (PC.isActiveAndEnabled)
            {
                // For each active player, troop properties are set first, then upgraded values,
                // and only then is the player marked ready.
                PC.GetComponent<TroopBehavior>().SetTroopProperties();
                PC.SetUpgradedValues();
                PC.GetComponent<SetupLocalPlayer>().ready = true;
            }
        }
    }

    public void DisconnectFromRoom()
    {
        MultiplayerPlayerController[] players = FindObjectsOfType<MultiplayerPlayerController>();
        foreach (MultiplayerPlayerController PC in players)
        {
            if (PC.isActiveAndEnabled)
            {
                // Each active player disconnects before the scene change, and the NetworkManager
                // object is destroyed afterward.
                PC.DisconnectOrDestroyServer();
            }
        }
        GoToMenu();
        Destroy(FindObjectOfType<NetworkManager>().gameObject);
    }

    public void SpawnDisconnectBoard()
    {
        Instantiate(FindObjectOfType<StuffHolder>().disconnectBoard);
    }

    public void SpawnAchievementBoard()
    {
        // Only one achievement board is allowed; it is found by its tag.
        if (GameObject.FindGameObjectWithTag("Achievement Board"))
        {
            return; //no more
        }
        Instantiate(FindObjectOfType<StuffHolder>().achievementBoard);
        FindObjectOfType<SceneManager>().ButtonSounds();
    }

    public void OpenStats()
    {
        // The stats panel is the AchievementManager's second child, at index 1; CloseStats hides
        // the same child.
        FindObjectOfType<AchievementManager>().transform.GetChild(1).gameObject.SetActive(true);
        FindObjectOfType<SceneManager>().ButtonSounds();
    }

    public void CloseStats()
    {
        FindObjectOfType<AchievementManager>().transform.GetChild(1).gameObject.SetActive(false);
    }

    public void ToggleMute()
    {
        // A value of 1 becomes 0, and any other value, including an unset key, becomes 1.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
    }
}
