/*
 * Handles per-scene global settings, saved progress and UI click sounds. Start sets the frame
 * rate, adds ButtonSound to every Button and rebuilds PlayerPrefs defaults on first run or when
 * reset is set. In the "Play!" and "Shop" scenes it shows one-time tutorial panels and level-group
 * gold stars from the saved star flags. Loading a scene takes two steps: GetLevelReady stores the
 * name and spawns a transition, and GoToNextScene loads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// lädt Szenen, setzt framerate, playerprefs, lautstärke
/// </summary>
public partial class SceneManager : MonoBehaviour
{
    public string nextScene;
    public bool reset;
    public GameObject goldStarTutorial, allGoldTutorial, upgraderUnlocked, shopInfo;
    public AudioClip clickSoundSqueak, releaseSoundSqueak, clickSoundNormal, releaseSoundNormal;
    public RuntimeAnimatorController buttonClickAnim;
    int numOfButtons;

    void Start()
    {
        // vSync is turned off below because targetFrameRate is ignored while vSyncCount is
        // nonzero.
        Application.targetFrameRate = 300;

        QualitySettings.vSyncCount = 0;

        gameObject.AddComponent<AudioSource>();
        numOfButtons = FindObjectsOfType<Button>().Length;

        ButtonSounds();

        // Setting reset forces "Started" to 0, so SetPlayerPrefs below wipes and rebuilds all
        // saved data.
        if (reset)
        {
            PlayerPrefs.SetInt("Started", 0);
        }

        if (PlayerPrefs.GetInt("Started") == 0)
        {
            SetPlayerPrefs();
        }

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Play!")
        {
            if (PlayerPrefs.GetInt("Gold Star Info") == 0)
            {
                // The gold star tutorial is shown once, at the first level whose "L{i}S" flag is
                // 1. The loop runs over as many levels as there are LevelSelections objects.
                for (int i = 1; i <= FindObjectsOfType<LevelSelections>().Length; i++)
                {
                    if (PlayerPrefs.GetInt("L" + i + "S") == 1)
                    {
                        Instantiate(goldStarTutorial, new Vector3(), Quaternion.identity).GetComponent<Canvas>().worldCamera = Camera.main;
                        PlayerPrefs.SetInt("Gold Star Info", 1);
                        break;
                    }
                }
            }

            // Levels are grouped in fives: group w covers levels 5w-4 to 5w, e.g. w=2 checks L6S
            // to L10S. When all five have stars, "lG{w}" is set and that group's Star child is
            // shown. The all-gold tutorial appears only for the first completed group.
            for (int w = 1; w <= 4; w++)
            {
                bool wg = true;

                for (int i = 1 + w * 5 - 5; i <= 5  +w * 5 - 5; i++)
                {
                    if(PlayerPrefs.GetInt("L" + i + "S") == 0)
                    {
                        wg = false;
                    }
                }

                if (wg)
                {
                    if (PlayerPrefs.GetInt("lGInfo") == 0)
                    {
                        Instantiate(allGoldTutorial, new Vector3(), Quaternion.identity).GetComponent<Canvas>().worldCamera = Camera.main;
                        PlayerPrefs.SetInt("lGInfo", 1);
                    }
                    PlayerPrefs.SetInt("lG" + w, 1);
                    switch (w)
                    {
                        case 1:
                            GameObject.Find("1LI_Park").transform.Find("Star").gameObject.SetActive(true);
                            break;
                        case 2:
                            GameObject.Find("2LI_Bridge").transform.Find("Star").gameObject.SetActive(true);
                            break;
                        case 3:
                            GameObject.Find("3LI_WW").transform.Find("Star").gameObject.SetActive(true);
                            break;
                        case 4:
                            GameObject.Find("4LI_Pond").transform.Find("Star").gameObject.SetActive(true);
                            break;
                    }
                }
            }

            // The upgrader panel is shown once, after "L5" exceeds 0, and it also sets "New
            // Ducks".
            if(PlayerPrefs.GetInt("Upgrade Info") == 0 && PlayerPrefs.GetInt("L5") > 0)
            {
                Instantiate(upgraderUnlocked, new Vector3(), Quaternion.identity).GetComponent<Canvas>().worldCamera = Camera.main;
                PlayerPrefs.SetInt("New Ducks", 1);
                PlayerPrefs.SetInt("Upgrade Info", 1);
            }
        }

        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Shop" && PlayerPrefs.GetInt("Shop") == 0)
        {
            PlayerPrefs.SetInt("Shop", 1);
            Instantiate(shopInfo, new Vector3(), Quaternion.identity).GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }

    private void Update()
    {
        // Volume eases toward the saved "Sound" value and uses fixedDeltaTime rather than the
        // frame delta.
        AudioListener.volume = Mathf.Lerp(AudioListener.volume, PlayerPrefs.GetInt("Sound"), 5 * Time.fixedDeltaTime);

        // The Up and Down arrows change money by 1, or by 5 while Left arrow is held (1 plus 4).
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 1);

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 4);
            }
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - 1);

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - 4);
            }
        }

        numOfButtons = GameObject.FindGameObjectsWithTag("Button").Length;
    }

    public void GetLevelReady(string name)
    {
        // A transition is spawned only if none exists, so repeated calls do not stack transitions.
        if (!FindObjectOfType<TransitionController>())
        {
            Instantiate(FindObjectOfType<StuffHolder>().transition);
        }
        nextScene = name;
    }

    public void GoToNextScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene);
        nextScene = string.Empty;
    }

    /// <summary>
    /// setzt alle playerprefs die für das Spiel wichtig sind
    /// </summary>
    public void SetPlayerPrefs()
    {
        // All saved data is wiped and then refilled for each troop index. "Started" is set to 1 so
        // Start skips this next time. Every T is set to 6, then T1 is set to 1. U is set to 1, and
        // L, the level star flags and Spot are set to 0.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Started", 1);

        for (int i = 1; i <= FindObjectOfType<TroopHolder>().troops.Length; i++)
        {
            PlayerPrefs.SetInt("L" + i, 0);//Level Started
            PlayerPrefs.SetInt("L" + i + "S", 0);//LevelStars
            PlayerPrefs.SetInt("T" + i, 6);
            PlayerPrefs.SetInt("U" + i, 1);//Upgrades
            PlayerPrefs.SetInt("Spot " + i, 0);//Testslots
        }

        PlayerPrefs.SetInt("T1", 1);
        PlayerPrefs.SetInt("Sound", 1);

        PlayerPrefs.SetInt("lGInfo", 0);

        PlayerPrefs.SetInt("Gold Star Info", 0);

        FindObjectOfType<AchievementManager>().NewDailyChallenge();
    }

    private void OnApplicationQuit()
    {
        foreach (MultiplayerPlayerController mpc in FindObjectsOfType<MultiplayerPlayerController>())
        {
            if (mpc.isActiveAndEnabled)
            {
                mpc.DisconnectOrDestroyServer();
            }
        }
    }

    public void ButtonSounds()
    {
        foreach(Button b in FindObjectsOfType<Button>())
        {
            // The check keeps ButtonSound from being added twice, since this runs in Start and
            // again on every scene load.
            if (!b.GetComponent<ButtonSound>())
            {
                b.gameObject.AddComponent<ButtonSound>();
            }
        }
    }

    private void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so it never outlives this
        // object.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneChange;
    }

    private void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneChange;
    }

    private void SceneChange(Scene scene, LoadSceneMode mode)
    {
        ButtonSounds();
    }

    public void PlayClickSound(bool down, bool squeak)
    {
        // The AudioSource is created on demand. Its clip is chosen by press or release and by
        // squeak or normal.
        if (!GetComponent<AudioSource>())
        {
            gameObject.AddComponent<AudioSource>();
        }
        if (down)
        {
            GetComponent<AudioSource>().clip = squeak ? clickSoundSqueak : clickSoundNormal;
        }
        else
        {
            GetComponent<AudioSource>().clip = squeak ? releaseSoundSqueak : releaseSoundNormal;
        }
        GetComponent<AudioSource>().Play();
    }
}
