/*
 * When FireFireball is invoked, it spawns the fireball prefab at firePoint. If the prefab has a
 * FireballBehavior, it copies the troop's current attack into that copy's damage.
 */
using UnityEngine;

public partial class DragonDuckBehavior : MonoBehaviour
{
    public Transform firePoint;
    public GameObject fireball;

    float damage
    {
        // The value is read from TroopBehavior on each access, so it follows later changes to
        // attack.
        get { return GetComponent<TroopBehavior>().attack;  }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FireFireball()
    {
        if(fireball.GetComponent<FireballBehavior>())
        {
            GameObject newFire = Instantiate(fireball, firePoint.position, Quaternion.identity);
            newFire.GetComponent<FireballBehavior>().damage = damage;
        }
        else
        {
            Instantiate(fireball, firePoint.position, Quaternion.identity);
        }
    }
}
