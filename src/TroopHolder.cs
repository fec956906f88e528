/*
 * Holds per-troop settings set up on the component, and while the "Shop" scene is active
 * recomputes each troop's upgrade price from its saved level every frame.
 */
using UnityEngine;

public class TroopHolder : MonoBehaviour
{
    public Troop[] troops;

    [System.Serializable]
    public class Troop
    {
        public GameObject prefab;
        public bool airTroop;
        public int price;
        public float cooldown;
        public float spawnDelay;
        public int shopPrice;
        public int startUpgradePrice;
        public int upgradePrice;
        [TextArea(3, 10)]
        public string description;
        public int levelGroup;
    }

    private void Update()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Shop")
        {
            for (int i = 1; i <= troops.Length; i++)
            {
                Troop selectedTroop = troops[i - 1];

                if (PlayerPrefs.GetInt("T" + i) > 1)
                {
                    // Troop is a class, so this writes into the array element itself;
                    // startUpgradePrice 100 at level 2 gives 100 * 3.0 = 300, and at level 3 gives
                    // 450, with the fraction cut off by the cast.
                    selectedTroop.upgradePrice = (int)(selectedTroop.startUpgradePrice * (PlayerPrefs.GetInt("T" + i) * 1.5f));
                }
                else
                {
                    // At level 1 or below, including an unset key, the price stays at
                    // startUpgradePrice.
                    selectedTroop.upgradePrice = selectedTroop.startUpgradePrice;
                }
            }
        }
    }
}
