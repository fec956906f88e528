/*
 * Keeps a miner troop hidden, with its box collider off and its body kinematic, until its
 * TroopBehavior has a target. It then triggers the emerge animation, turns physics on and, one
 * second later, deactivates the child named Square.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinerDuckBehavior : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The emerge bool makes this branch run only once.
        if(GetComponent<TroopBehavior>().target && !GetComponent<Animator>().GetBool("emerge"))
        {
            GetComponent<Animator>().SetBool("emerge", true);
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<Rigidbody2D>().isKinematic = false;
            StartCoroutine(SetThings());
        }
    }

    IEnumerator SetThings()
    {
        yield return new WaitForSeconds(1);
        transform.Find("Square").gameObject.SetActive(false);
    }
}
