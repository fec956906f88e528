/*
 * Each frame the price is startUpgradePrice times the saved "U{n}" level, e.g. level 3 triples it.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
    public int upgradeNumber;
    public int startUpgradePrice;
    public int upgradePrice;

    void Update()
    {
        if (PlayerPrefs.GetInt("U" + upgradeNumber) == 1)
        {
            upgradePrice = startUpgradePrice;
        }
        else
        {
            upgradePrice = startUpgradePrice * PlayerPrefs.GetInt("U" + upgradeNumber);
        }
    }
}
