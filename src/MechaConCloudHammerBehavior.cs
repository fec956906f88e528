/*
 * A thrown hammer that damages up to two troops on layer 8, each troop once, with at least 0.2 s
 * between hits. Each hit resets its velocity to a smaller up-left bounce: the first hit gives (-6,
 * 6) and the second gives (-3, 3).
 */
using System.Collections.Generic;
using UnityEngine;

public class MechaConCloudHammerBehavior : MonoBehaviour
{
    int hits;
    float cooldown;

    public int damage;

    List<TroopBehavior> troops = new List<TroopBehavior>();
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        cooldown -= Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<TroopBehavior>() && other.gameObject.layer == 8 && hits < 2 && !troops.Contains(other.GetComponent<TroopBehavior>()) && cooldown <= 0)
        {
            hits++;
            troops.Add(other.GetComponent<TroopBehavior>());
            cooldown = 0.2f;

            GetComponent<Rigidbody2D>().velocity = new Vector2(-4f / hits * 1.5f, (4f / hits) * 1.5f);
            other.GetComponent<TroopBehavior>().TakeDamage(damage, this.gameObject);
        }
    }
}
