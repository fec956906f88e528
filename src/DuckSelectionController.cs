/*
 * Shows a duck picker and, in the shop, a duck upgrade panel. Each frame it reveals its own
 * children and canvas once the object named "Canvas" has its canvas off and no dialogue is
 * running. With a GameManager present and play not started, left clicks put duck buttons into the
 * first free of six slots or take them out. With no GameManager but a ShopManager, clicks choose a
 * duck in the selected field. The upgrade button text and five upgrade point images are then drawn
 * from the PlayerPrefs key "T" plus the duck's troopNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class DuckSelectionController : MonoBehaviour
{

    /// <summary>
    /// Stays null when the scene has no GameManager, and Update uses that null to choose shop mode.
    /// </summary>
    GameManager gM;
    public LayerMask ignoreLayer;
    /// <summary>
    /// Shop duck currently chosen; it is tinted grey while chosen and set back to white when the
    /// choice is cleared.
    /// </summary>
    public GameObject selected;

    // Use this for initialization
    void Start()
    {
        if (FindObjectOfType<GameManager>())
        {
            gM = FindObjectOfType<GameManager>();
        }
        
        // Children start hidden; Update turns them on again once its canvas condition holds.
        EnableAllChildren(false);
    }
	
	// Update is called once per frame
	void Update () {
        // The block below turns the "Canvas" canvas back on, so it runs once each time that canvas
        // is switched off while no DialogueController exists.
        if(!GameObject.Find("Canvas").GetComponent<Canvas>().enabled && !FindObjectOfType<DialogueController>())
        {
            // Goes ahead when no FinalDialogueController exists or when the one found is disabled.
            if(!FindObjectOfType<FinalDialogueController>() || !FindObjectOfType<FinalDialogueController>().enabled)
            {
                EnableAllChildren(true);


                GetComponent<Canvas>().enabled = true;

                if (GameObject.Find("Canvas"))
                {
                    GameObject.Find("Canvas").GetComponent<Canvas>().enabled = true;
                }
            }
            
        }

        if(gM)
        {
            // Slot picking works only before play starts; once gameIsPlaying is true, clicks are
            // ignored here.
            if (!gM.gameIsPlaying)
            {
                DoSelectionStuff();
            }
        }
        else
        {
            if (FindObjectOfType<ShopManager>())
            {

                DoShopStuff();

            }
        }
		
	}
    void DoSelectionStuff()
    {
        GameObject finalBoss = GameObject.Find("Final Boss(Clone)");
        // While the picker canvas shows, the final boss's Animator and TroopBehavior are switched
        // off; this class never turns them back on.
        if (finalBoss && GetComponent<Canvas>().enabled)
        {
            finalBoss.GetComponent<Animator>().enabled = false;
            finalBoss.GetComponent<TroopBehavior>().enabled = false;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); // create a ray that shoots through the mouse and into the scene
        RaycastHit rayhit;

        // Only the first collider hit by the ray is checked, so a button behind another collider
        // can't be clicked.
        if (Physics.Raycast(ray, out rayhit))
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (rayhit.collider.GetComponent<SpawnButton>())
                {
                    // A button without a slot is added; a button that already has one is released
                    // by clearing slot, which is all the else branch does.
                    if (!rayhit.collider.GetComponent<SpawnButton>().slot)
                    {
                        // A button with more than two child transforms is refused; a warning box
                        // shows the message for 2 seconds and the click ends here.
                        if (rayhit.collider.transform.childCount > 2)
                        {
                            GameObject warning = Instantiate(FindObjectOfType<StuffHolder>().warningBox);
                            warning.transform.GetChild(0).GetComponentInChildren<Text>().text = "THIS DUCK CANNOT BE USED IN THIS LEVEL.";
                            Destroy(warning, 2f);
                            return;
                        }

                        // The button records the slot and is also parented under it, which is how
                        // FirstOpenSlot's SlotScript check can later see the slot as taken.
                        if (FirstOpenSlot())
                        {
                            rayhit.collider.GetComponent<SpawnButton>().slot = FirstOpenSlot();
                            rayhit.collider.transform.SetParent(FirstOpenSlot().transform);
                        }
                        else
                        {
                            GameObject warning = Instantiate(FindObjectOfType<StuffHolder>().warningBox);
                            warning.transform.GetChild(0).GetComponentInChildren<Text>().text = "YOU CANNOT HAVE MORE DUCKS.";
                            Destroy(warning, 2f);
                        }

                    }
                    else
                    {
                        rayhit.collider.GetComponent<SpawnButton>().slot = null;
                    }
                   
                }
            }
        }
    }
    void DoShopStuff()
    {
        // The shop panel needs an "Upgrade Button" object; without one the frame does nothing.
        if(!GameObject.Find("Upgrade Button"))
        {
            return;
        }
        Text upgradeButtonText = GameObject.Find("Upgrade Button").GetComponentInChildren<Text>();

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); // create a ray that shoots through the mouse and into the scene
        RaycastHit rayhit;
        // A click on a collider with no Button clears the old choice. If that collider is a
        // SpawnButton, the next check chooses it right away, so clicking a duck moves the choice
        // to it.
        if(Physics.Raycast(ray, out rayhit) && Input.GetMouseButtonDown(0) && selected && !rayhit.collider.GetComponent<Button>())
        {
            selected.GetComponent<Image>().color = Color.white;
            selected = null;
        }
        if (Physics.Raycast(ray, out rayhit) && Input.GetMouseButtonDown(0) && rayhit.collider.GetComponent<SpawnButton>())
        {
            selected = rayhit.collider.gameObject;
        }

        if(selected)
        {
            GameObject.Find("Info Button Upgrade").GetComponent<Button>().interactable = true;

            // The stored upgrade level 5 shows MAXED. Otherwise the price comes from
            // troops[troopNumber - 1], so troopNumber is 1-based: troopNumber 3 reads key "T3" and
            // troops[2].
            if (PlayerPrefs.GetInt("T" + selected.GetComponent<SpawnButton>().troopNumber) != 5)
            {
                upgradeButtonText.text = "UPGRADE $" + FindObjectOfType<TroopHolder>().troops[selected.GetComponent<SpawnButton>().troopNumber - 1].upgradePrice;
            }
            else
            {
                upgradeButtonText.text = "MAXED";
            }
            selected.GetComponent<Image>().color = Color.grey;

            // Each point is reset to white and then turned red if its index is at or below the
            // stored level; a level of 3 gives points 1–3 red and 4–5 white.
            for(int i = 1; i <= 5; i++)
            {
                GameObject.Find("Upgrade Point " + (i)).GetComponent<Image>().color = Color.white;

                if(PlayerPrefs.GetInt("T" + selected.GetComponent<SpawnButton>().troopNumber) >= i)
                {
                    GameObject.Find("Upgrade Point " + (i)).GetComponent<Image>().color = Color.red;
                }
            }
        }
        else
        {
            GameObject.Find("Info Button Upgrade").GetComponent<Button>().interactable = false;
            upgradeButtonText.text = "CHOOSE A DUCK";

            for(int i = 1; i <= 5; i++)
            {
                GameObject.Find("Upgrade Point " + (i)).GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Checks "Slot 1" to "Slot 6" in order and returns the first one whose SlotScript has no
    /// duckButton, or null when all six are taken.
    /// </summary>
    GameObject FirstOpenSlot()
    {
        GameObject open = null;
        for (int i = 1; i <= 6; i++)
        {
            if (!GameObject.Find("Slot " + i).GetComponent<SlotScript>().duckButton)
            {
                open = GameObject.Find("Slot " + i);
                break;
            }
        }

        return open;
    }

    /// <summary>
    /// Sets the active state of direct children only; deeper objects are hidden or shown along with
    /// their parent.
    /// </summary>
    void EnableAllChildren(bool b)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(b);
        }
    }
}
