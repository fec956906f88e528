/*
 * Animates a money label toward the saved "Money" value. Each frame the shown number falls by up
 * to 9 or rises by 1, and a negative shown value snaps to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyCountController : MonoBehaviour
{
    public Text moneyText;
    private int money;

    void Start()
    {
        moneyText.text = PlayerPrefs.GetInt("Money").ToString();
    }

    void Update()
    {
        money = PlayerPrefs.GetInt("Money");

        if(int.Parse(moneyText.text) < 0)
        {
            moneyText.text = "0";
        }

        for (int i = 1; i <= 9; i++)
        {
            if (int.Parse(moneyText.text) > money)
            {
                moneyText.text = (int.Parse(moneyText.text) - 1).ToString();
            }
        }

        if (int.Parse(moneyText.text) < money)
        {
            moneyText.text = (int.Parse(moneyText.text) + 1).ToString();
        }
    }
}
