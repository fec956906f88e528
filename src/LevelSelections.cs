/*
 * Drives one level button on the level select screen, identified by levelNum, with its lock state
 * read from PlayerPrefs keys "L" plus a level number. Awake locks the button when the previous
 * level's key is zero. Start shows the star, grays a page image, and locks the next button while
 * this level's key is zero. Every frame Update applies "Reel" keys to levels 1, 6, 11, 16 and 21
 * and tints the button matching "Level". A press and release over the same button stores "Level"
 * and "Duck Bux" and calls GoToGame. SpawnViewmaster sets the reel key that Update reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public partial class LevelSelections : MonoBehaviour {

    public int levelNum;
    public Sprite grayImage;
    public int DuckBucks;
    public GameObject selectedButton, viewmaster;

    private void Awake()
    {
        // Level 1 is never locked here. For level 4 the key "L3" is read; if it is zero, the lock
        // image shows, the text hides, the button is disabled, and layer 0 keeps Update's layer 5
        // press check from accepting it.
        if (levelNum != 1)
        {

            if (PlayerPrefs.GetInt("L" + (levelNum - 1)) == 0)
            {

                transform.GetChild(0).GetComponent<Image>().enabled = true;
                transform.GetChild(1).GetComponent<Text>().enabled = false;

                GetComponent<Button>().interactable = false;
                gameObject.layer = 0;
            }
        }
    }
    // Use this for initialization
    void Start () {
        if(PlayerPrefs.GetInt("New Ducks") == 1)
        {
            GameObject.Find("new ducks").GetComponent<Image>().enabled = true;
        }

        // Reset on each Start, so no button is tinted gray until a press stores its number.
        PlayerPrefs.SetInt("Level", 0);

        // Runs i from 1 to troops.Length + 1 inclusive, so 4 troops give keys T1 to T5; any stored
        // 9 is rewritten as 7.
        for(int i = 1; i <= FindObjectOfType<TroopHolder>().troops.Length + 1; i++)
        {
            if(PlayerPrefs.GetInt("T" + i) == 9)
            {
                PlayerPrefs.SetInt("T" + i, 7);
            }
        }

        // The star stays only when "L" plus levelNum plus "S" holds 1, e.g. "L7S" for level 7.
        if(PlayerPrefs.GetInt("L"+levelNum + "S") != 1)
        {
            transform.Find("Star").gameObject.SetActive(false);
        }

        if (levelNum != 1)
        {
            // Applies to levels 6, 11, 16, 21 and so on. When the previous level's key is zero,
            // the "Image" two parents up gets grayImage and the parent's Animator is enabled.
            if ((levelNum - 1) % 5 == 0)
            {
                if (PlayerPrefs.GetInt("L" + (levelNum - 1)) == 0)
                {
                    transform.parent.parent.Find("Image").GetComponent<Image>().sprite = grayImage;
                    transform.parent.GetComponentInParent<Animator>().enabled = true;
                }
            }
        }

        // Runs after every button's Awake, so this lock on the next button (grey sprite, lock
        // image, layer 1, children 1 and 2 hidden) is applied on top.
        if (NextLevel())
        {
            if (PlayerPrefs.GetInt("L" + levelNum) == 0)
            {
                NextLevel().GetComponent<Image>().sprite = FindObjectOfType<StuffHolder>().levelGrey;
                NextLevel().transform.GetChild(0).GetComponent<Image>().enabled = true;
                NextLevel().GetComponent<Button>().interactable = false;
                NextLevel().layer = 1;
                for (int i = 1; i < 3; i++)
                {
                    NextLevel().transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

    }
	
	// Update is called once per frame
	void Update () {


        // For these levels the "Reel" key decides the lock every frame and overrides Awake and
        // Start: 1 unlocks the button and sets layer 5, any other value locks it.
        if(levelNum == 1 || levelNum == 6 || levelNum == 11 || levelNum == 16 || levelNum == 21)
        {
            if (PlayerPrefs.GetInt("Reel " + levelNum) == 1)
            {
                transform.GetChild(0).GetComponent<Image>().enabled = false;
                transform.GetChild(1).GetComponent<Text>().enabled = true;

                GetComponent<Button>().interactable = true;
                gameObject.layer = 5;
            }
            else
            {
                transform.GetChild(0).GetComponent<Image>().enabled = true;
                transform.GetChild(1).GetComponent<Text>().enabled = false;
                GetComponent<Button>().interactable = false;
                gameObject.layer = 0;
            }
        }
        // select button in camera 
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); // create a ray that shoots through the mouse and into the scene
        

        if (PlayerPrefs.GetInt("Level") == levelNum)
        {
            GetComponent<Image>().color = Color.gray;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
        }

       

        RaycastHit rayhit;

        

        if (Physics.Raycast(ray, out rayhit))
        {
            
            // Layer 5 is the only layer that accepts a press; locked buttons use layer 0 or 1.
            if (rayhit.collider.gameObject.layer == 5)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Every button casts the same ray, and each one records only a hit on itself.
                    if (rayhit.collider.gameObject == gameObject)
                    {
                        selectedButton = rayhit.collider.gameObject;
                    }
                }
            }

            // A release over the button pressed earlier starts that level.
            if(rayhit.collider.gameObject == selectedButton)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    PlayerPrefs.SetInt("Level", levelNum);
                    PlayerPrefs.SetInt("Duck Bux", DuckBucks);

                    FindObjectOfType<ButtonManager>().GoToGame();
                }
            }
            
            
        }

        // A release anywhere ends the press, so a later release needs a new press on this button.
        if (Input.GetMouseButtonUp(0))
        {
            selectedButton = null;
        }
    }

    /// <summary>
    /// Returns the button whose levelNum is one higher, or null; if several match, the last one
    /// found wins.
    /// </summary>
    GameObject NextLevel()
    {
        LevelSelections[] levels = FindObjectsOfType<LevelSelections>();

        GameObject nextLevel = null;
        foreach(LevelSelections l in levels)
        {
            if(l.levelNum == levelNum + 1)
            {
                nextLevel = l.gameObject;
            }
        }

        return nextLevel;
    }

    /// <summary>
    /// Allows only one object tagged "Viewmaster" at a time; spawning one stores reel key 1 for
    /// this level, which Update then uses to unlock it.
    /// </summary>
    public void SpawnViewmaster()
    {
        if(GameObject.FindGameObjectWithTag("Viewmaster"))
        {
            return;
        }
        Instantiate(viewmaster);
        PlayerPrefs.SetInt("Reel " + levelNum, 1);
    }

    [Serializable] public partial class Objective {
        public int objectiveNum;
        public int time;
        public int price;
        public List<GameObject> troop;

        /// <summary>
        /// Starts troop as an empty list so it is never null.
        /// </summary>
        public Objective()
        {
            troop = new List<GameObject>();
        }
    }

}
