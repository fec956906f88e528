/*
 * Builds a shop button for one troop. On Start it copies the troop prefab's sprite and shop price
 * from the scene's TroopHolder, where troopNumber is 1-based, and then sizes the button from that
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuckShopButton : MonoBehaviour
{
    public int troopNumber;

    void Start()
    {
        ButtonSetup();
    }

    void Update()
    {

    }

    private void ButtonSetup()
    {
        TroopHolder th = FindObjectOfType<TroopHolder>();
        GetComponent<Image>().sprite = th.troops[troopNumber - 1].prefab.GetComponentInChildren<SpriteRenderer>().sprite;
        GetComponentInChildren<Text>().text = th.troops[troopNumber - 1].shopPrice + " DB";
        RectTransform rt = GetComponent<RectTransform>();
        GetComponent<Image>().SetNativeSize();
        rt.localScale = new Vector3(1, 1, 1);
        // The native size is quartered, then the longer side is capped at 90 wide or 70 high,
        // keeping the aspect ratio, e.g. 480x200 becomes 120x50, then is scaled by 0.75 to
        // 90x37.5.
        rt.sizeDelta /= 4;

        if(rt.sizeDelta.x > rt.sizeDelta.y)
        {
            if(rt.sizeDelta.x > 90)
            {
                float f = 90 / rt.sizeDelta.x;
                rt.sizeDelta *= f;
            }
        }

        if (rt.sizeDelta.y > rt.sizeDelta.x)
        {
            if (rt.sizeDelta.y > 70)
            {
                float f = 70 / rt.sizeDelta.y;
                rt.sizeDelta *= f;
            }
        }
    }
}
