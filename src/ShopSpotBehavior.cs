/*
 * Runs one shop slot keyed by its object's name. Start restores the saved troop number under that
 * name and spawns its button. Update fills an empty slot only when it is slot 1 or "Spot n-1" is
 * filled, so slots fill in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSpotBehavior : MonoBehaviour
{
    public int spotNum;
    bool selected;

    void Start()
    {
        if (PlayerPrefs.GetInt(gameObject.name) != 0)
        {
            selected = true;
            SpawnDuckButton();
            return;
        }
    }

    void Update()
    {
        if (spotNum == 1 || PlayerPrefs.GetInt(GameObject.Find("Spot " + (spotNum - 1)).name) != 0)
        {
            if (!selected)
            {
                SelectDuck();
            }
        }
    }

    private void SpawnDuckButton()
    {
        if (GameObject.Find("NO DUCKS"))
        {
            Destroy(GameObject.Find("NO DUCKS"));
        }

        GameObject g = Instantiate(FindObjectOfType<StuffHolder>().duckButton, transform.position, transform.rotation);
        g.GetComponent<DuckShopButton>().troopNumber = PlayerPrefs.GetInt(gameObject.name);
        g.transform.SetParent(transform, true);
    }

    private void SelectDuck()
    {
        // selected is set before searching, so a failed search is never retried. The first troop
        // whose T is 7 becomes 8, and its number is saved under this slot's name.
        selected = true;

        TroopHolder th = FindObjectOfType<TroopHolder>();

        for (int i = 1; i <= th.troops.Length; i++)
        {
            if (PlayerPrefs.GetInt("T" + i) == 7)
            {
                PlayerPrefs.SetInt("T" + i, 8);
                PlayerPrefs.SetInt(gameObject.name, i);
                SpawnDuckButton();
                break;
            }
        }
    }
}
