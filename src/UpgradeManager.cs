/*
 * Runs the upgrade screen in two modes. With no NetworkManager, DoSingleUpgrades lets the player
 * pick an UpgradeButton by raycast and shows its name, price and level out of 5 from the "U"
 * PlayerPrefs keys. With a NetworkManager, nothing happens until SetSlotUpgradeStuff has filled
 * the six "TM" panels from the slots. After that, clicks spend a pool of 10 upgrades, raising "UM"
 * or "TM" levels up to 5 and coloring that many markers red. Start resets the pool and these
 * levels, or hides the screen when "L5" is 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class UpgradeManager : MonoBehaviour {


    private int upgrades;

    private bool initialized;
    public GameObject selected;

    // Use this for initialization
    void Start () {

        // Destroy only takes effect at the end of the frame, so ClearUpgradesMuli below still runs
        // this once.
        if (PlayerPrefs.GetInt("L5") == 0)
        {
            GameObject.Find("Mechanic Stuff").SetActive(false);
            Destroy(this);
        }

        ClearUpgradesMuli();

    }
	
	// Update is called once per frame
	void Update () {
        

        // The mode depends on whether a NetworkManager exists, and this is checked every frame.
        if (FindObjectOfType<NetworkManager>())
        {
            if (!initialized)
            {
                return;
            }
            GetComponentInChildren<Text>().text = "UPGRADES REMAINING: " + upgrades;
            DoMultiUpgrades();
        }
        else
        {
            DoSingleUpgrades();
        }

    }

    void DoSingleUpgrades()
    {
        Text upgradeButtonText = GameObject.Find("Upgrade Button").GetComponentInChildren<Text>();

        Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit cameraRayHit;

        // A click on a collider without a Button deselects and restores white; a click that hits
        // nothing keeps the selection.
        if (Physics.Raycast(cameraRay, out cameraRayHit) && Input.GetMouseButtonDown(0) && selected && !cameraRayHit.collider.GetComponent<Button>())
        {
            selected.GetComponent<Image>().color = Color.white;
            selected = null;
        }

        // This check comes after the deselect, so a click on an UpgradeButton ends with that
        // button selected.
        if (Physics.Raycast(cameraRay, out cameraRayHit) && Input.GetMouseButtonDown(0) && cameraRayHit.collider.GetComponent<UpgradeButton>())
        {
            selected = cameraRayHit.collider.gameObject;
        }

        if (selected)
        {
            GameObject.Find("Upgrade Name").GetComponentInChildren<Text>().text = selected.name;
            // For example, a "U3" value of 2 shows the price and colors markers 1 and 2 red, while
            // a value of 5 shows MAXED.
            if (PlayerPrefs.GetInt("U" + selected.GetComponent<UpgradeButton>().upgradeNumber) != 5) upgradeButtonText.text = "UPGRADE $" + selected.GetComponent<UpgradeButton>().upgradePrice;
            else upgradeButtonText.text = "MAXED";
            selected.GetComponent<Image>().color = Color.grey;

            for (int i = 1; i <= 5; i++)
            {
                GameObject.Find("Upgrade Point " + i).GetComponent<Image>().color = Color.white;
                if (PlayerPrefs.GetInt("U" + selected.GetComponent<UpgradeButton>().upgradeNumber) >= i)
                    GameObject.Find("Upgrade Point " + i).GetComponent<Image>().color = Color.red;
            }
        }
        else
        {
            // With nothing selected, all five markers reset to white.
            upgradeButtonText.text = "CHOOSE UPGRADE";
            for (int i = 1; i <= 5; i++)
            {
                GameObject.Find("Upgrade Point " + i).GetComponent<Image>().color = Color.white;
            }
        }
    }

    void DoMultiUpgrades()
    {
        Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit cameraRayHit;

        // The button's own name is used as the PlayerPrefs key of a "UM" button, capped at 5 here;
        // troop buttons store their level under their troop's key and are capped below.
        if (Physics.Raycast(cameraRay, out cameraRayHit) && Input.GetMouseButtonDown(0) && cameraRayHit.collider.gameObject.tag == "Button" &&
            (!cameraRayHit.collider.name.Contains("UM") || PlayerPrefs.GetInt(cameraRayHit.collider.gameObject.name) < 5) && upgrades > 0)
        {
            // A UM button has already passed the below-5 check, so the increment reaches at most
            // 5. Markers 1 through the new level then turn red.
            if (cameraRayHit.collider.name.Contains("UM"))
            {
                PlayerPrefs.SetInt(cameraRayHit.collider.gameObject.name, PlayerPrefs.GetInt(cameraRayHit.collider.gameObject.name) + 1);
                for (int i = 1; i <= PlayerPrefs.GetInt(cameraRayHit.collider.gameObject.name); i ++)
                {
                    cameraRayHit.collider.transform.Find("Upgrade Button " + i).GetComponent<Image>().color = Color.red;
                }
            }
            else
            {
                // The name after its first two characters is a slot number, e.g. "TM3" gives 3.
                // The SpawnButton in that slot then supplies the troop number used in the key.
                int troopNum = int.Parse(cameraRayHit.collider.name.Remove(0, 2));
                troopNum = GameObject.Find("Slot " + troopNum).transform.GetComponentInChildren<SpawnButton>().troopNumber;
                // A maxed troop returns before the pool is decremented, so that click costs
                // nothing.
                if (PlayerPrefs.GetInt("TM" + troopNum) >= 5)
                {
                    return;
                }
                PlayerPrefs.SetInt("TM" + troopNum, PlayerPrefs.GetInt("TM" + troopNum) + 1);
                for (int i = 1; i <= PlayerPrefs.GetInt("TM" + troopNum); i++)
                {
                    cameraRayHit.collider.transform.Find("Upgrade Button " + i).GetComponent<Image>().color = Color.red;
                }
            }
            // One upgrade is spent per successful click, out of the 10 set by ClearUpgradesMuli.
            upgrades -= 1;
        }

    }

    public void ClearUpgradesMuli()
    {
        // Keys run from 1 to troops.Length inclusive, matching the 1-based troop numbering.
        for (int i = 1; i < FindObjectOfType<TroopHolder>().troops.Length + 1; i ++)
        {
            PlayerPrefs.SetInt("UM" + i, 0);
            PlayerPrefs.SetInt("TM" + i, 0);
        }
        // Each object tagged Button needs children named "Upgrade Button 1" to "Upgrade Button 5",
        // or Find returns null here.
        foreach (GameObject button in GameObject.FindGameObjectsWithTag("Button"))
        {
            for (int i = 1; i <= 5; i ++)
            {
                button.transform.Find("Upgrade Button " + i).GetComponent<Image>().color = Color.white;
            }
            
        }
        upgrades = 10;
        

    }

    /// <summary>
    /// This must run before multiplayer clicks work, since initialized gates DoMultiUpgrades in
    /// Update. For slots 1 to 6, a slot with exactly one child lends that child's sprite to its TM
    /// panel. Any other child count marks the panel Unavailable and disables its button and
    /// collider.
    /// </summary>
    public void SetSlotUpgradeStuff()
    {
        print("LALALA");
        initialized = true;
        for (int i = 1; i <= 6; i ++)
        {
            if (GameObject.Find("Slot " + i).transform.childCount == 1)
            {
                GameObject.Find("TM" + i).transform.Find("Sprite").GetChild(0).GetComponent<Image>().sprite = GameObject.Find("Slot " + i).transform.GetChild(0).GetComponent<Image>().sprite;
            }
            else
            {
                GameObject emptyTroop = GameObject.Find("TM" + i);
                emptyTroop.transform.Find("Sprite").GetChild(0).GetComponent<Image>().sprite = FindObjectOfType<StuffHolder>().unusableImg.GetComponent<Image>().sprite;
                emptyTroop.GetComponentInChildren<Text>().text = "Unavailable";
                emptyTroop.GetComponent<Button>().interactable = false;
                emptyTroop.GetComponent<BoxCollider>().enabled = false;
            }

            // Resizing shit
            RectTransform rT = GameObject.Find("TM" + i).transform.Find("Sprite").GetChild(0).GetComponent<RectTransform>();
            // Scales the sprite so its longer side becomes 78 while keeping its shape, e.g. 156 by
            // 100 becomes 78 by 50.
            float multi = rT.sizeDelta.x > rT.sizeDelta.y ? 78f / rT.sizeDelta.x : 78f / rT.sizeDelta.y;
            rT.sizeDelta = new Vector2(rT.sizeDelta.x * multi, rT.sizeDelta.y * multi);
        }
    }
}
