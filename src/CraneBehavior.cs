/*
 * Drives a crane troop through the TroopBehavior on the same object. Troops that stay inside its
 * trigger are collected in a list. While attacking, each is moved to HoldPos, parented to
 * Crane_UpperArm and thrown by a coroutine that launches it and then destroys it. Once its target
 * is a base, it swaps to the base animator, takes stronger attack values and targets the object
 * named Mothership. At zero health it stops animating and acts as a base; after two seconds it
 * writes a PlayerPrefs flag and checks achievements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraneBehavior : MonoBehaviour
{
    TroopBehavior tB;
    Animator a;
    public RuntimeAnimatorController craneAnimAtBase;
    bool thrown;

    List<Collider2D> triggers = new List<Collider2D>();
    // Start is called before the first frame update
    void Start()
    {
        tB = GetComponent<TroopBehavior>();
        a = GetComponent<Animator>();

        // The animator runs at 1000 times speed until a target exists, when Update sets it back to
        // 1.
        a.speed = 1000;
    }

    // Update is called once per frame
    void Update()
    {
        if(tB.health <= 0)
        {
            StartCoroutine(SetPlayerPrefs());

            tB.isBase = true;
            a.speed = 0;
            tB.attCooldown = Mathf.Infinity;
        }
        else if(tB.target)
        {
            a.speed = 1;
            tB.isBase = false;

            var emission = GetComponentInChildren<ParticleSystem>().emission;
            emission.enabled = true;

            // The animator check makes this swap happen once, replacing the stats with a 2 s
            // delay, a 2 s cooldown and 15 attack.
            if (tB.target.GetComponent<TroopBehavior>().isBase && a.runtimeAnimatorController != craneAnimAtBase)
            {
                a.runtimeAnimatorController = craneAnimAtBase;
                tB.attDelay = 2f;
                tB.attCooldown = 2f;
                tB.attack = 15;
            }
        }

        if (tB.isAttacking && a.runtimeAnimatorController != craneAnimAtBase && !thrown)
        {
            // The loop walks backward, so RemoveAt(i) doesn't shift entries it hasn't visited yet.
            for (int i = triggers.Count - 1; i >= 0; --i)
            {
                var item = triggers[i];

                if(item == null)
                {
                    // A destroyed collider is dropped from the list and skipped.
                    triggers.RemoveAt(i);
                    continue;
                }

                item.transform.position = GameObject.Find("HoldPos").transform.position;
                item.GetComponent<TroopBehavior>().enabled = false;
                item.transform.parent = GameObject.Find("Crane_UpperArm").transform;

                StartCoroutine(Throw(item.transform));
                triggers.Remove(item);
                // No new pass starts until the throw ends, so a held troop is thrown only once.
                thrown = true;
            }
        }

        if(a.runtimeAnimatorController == craneAnimAtBase)
        {
            tB.target = GameObject.Find("Mothership");
        }

        
    }

    IEnumerator Throw(Transform t)
    {
        t.position = GameObject.Find("HoldPos").transform.position;
        t.GetComponent<TroopBehavior>().enabled = false;
        t.parent = GameObject.Find("Crane_UpperArm").transform;

        // After 0.35 s the troop is unparented, pushed with force (20000, 20000) and destroyed two
        // seconds later.
        yield return new WaitForSeconds(0.35f);
        t.parent = null;
        t.GetComponent<Rigidbody2D>().AddForce(new Vector2(1000, 1000) * 20);
        Destroy(t.gameObject, 2);

        triggers.Remove(t.GetComponent<Collider2D>());

        // Clearing the flag lets the next attacking frame throw the next collected troop.
        thrown = false;
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        // Only colliders carrying a TroopBehavior are added, each only once.
        if (!triggers.Contains(coll) && coll.GetComponent<TroopBehavior>())
        {
            triggers.Add(coll);
        }
    }

    IEnumerator SetPlayerPrefs()
    {
        yield return new WaitForSeconds(2);
        PlayerPrefs.SetInt("Area 1 Boss", 1);
        FindObjectOfType<AchievementManager>().CheckAchievements();
    }
}
