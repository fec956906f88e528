using UnityEngine;
using UnityEngine.UI;

public class CooldownBoxBehavior : MonoBehaviour
{
    public TroopHolder.Troop troop;    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(troop.spawnDelay > 0)
        {
            // Fill is the remaining share of the cooldown: delay 3 of cooldown 6 gives 0.5.
            GetComponentInChildren<Image>().fillAmount = troop.spawnDelay / troop.cooldown;
        }
        else
        {
            // Once the delay hits zero, the box removes itself.
            Destroy(gameObject);
        }
    }
}
