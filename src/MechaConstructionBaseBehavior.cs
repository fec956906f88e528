using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MechaConstructionBaseBehavior : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Starts SendFlying once health is at or below zero; this check then stops, while the
        // coroutine goes on.
        if(GetComponent<TroopBehavior>().health <= 0)
        {
            StartCoroutine(SendFlying(GetComponent<Rigidbody2D>()));
            enabled = false;
        }
    }

    IEnumerator SendFlying(Rigidbody2D rB)
    {
        rB.isKinematic = false;
        rB.GetComponent<CircleCollider2D>().enabled = false;
        rB.transform.Find("Base Collider").gameObject.SetActive(false);
        rB.gravityScale = 5;
        // Pushed right and up, then the sprite spins one degree per frame for ten seconds before
        // removal.
        rB.AddForce(new Vector2(700, 200));

        float time = 10;

        while(time > 0)
        {
            rB.transform.Find("Sprite").Rotate(Vector3.forward * -1);

            time -= Time.deltaTime;

            yield return null;
        }

        Destroy(rB.gameObject);
    }
}
