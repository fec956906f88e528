/*
 * Deals a one-time hit of damage to each TroopBehavior on layer 8 that enters this trigger, but
 * only while that troop's root is within 5 units horizontally of the CowboLargoBehavior object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarrelController : MonoBehaviour {

    /// <summary>
    /// Troops already hit; a listed troop is skipped on later entries, so each takes damage at most
    /// once per barrel.
    /// </summary>
    List<TroopBehavior> tBs = new List<TroopBehavior>();

    public int damage = 5;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.GetComponent<TroopBehavior>() && !tBs.Contains(coll.GetComponent<TroopBehavior>()) && coll.gameObject.layer == 8)
        {
            if (Mathf.Abs(coll.transform.root.position.x - FindObjectOfType<CowboLargoBehavior>().transform.position.x) > 5f) return;
            tBs.Add(coll.GetComponent<TroopBehavior>());
            coll.GetComponent<TroopBehavior>().TakeDamage(damage, gameObject);
        }
    }
}
