using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BomberDuckBehavior : MonoBehaviour {

    public AudioClip explosionSound;
    public GameObject explosion;

    TroopBehavior tB;

	// Use this for initialization
	void Start () {
        // Attacking is enabled 0.25 seconds after spawn.
        StartCoroutine(enableAttack());
        tB = GetComponent<TroopBehavior>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D (Collider2D coll) {

        // Only the "Bomber Powerup" tagged version explodes on contact. It deals 1000 damage
        // immediately, and the blast follows 0.25 seconds later.
        if(gameObject.tag == "Bomber Powerup" && coll.GetComponent<TroopBehavior>())
        {
           StartCoroutine(Explode());
           coll.GetComponent<TroopBehavior>().TakeDamage(1000, gameObject);
        }

        
    }

    public IEnumerator Explode()
    {
        yield return new WaitForSeconds(0.25f);
        // The sound plays from its own object, since this one is destroyed a few lines below.
        AudioSource.PlayClipAtPoint(explosionSound, transform.position);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    IEnumerator enableAttack()
    {
        yield return new WaitForSeconds(0.25f);
        tB.isAttacking = true;
    }
}
