/*
 * Runs a horse troop that carries a rider, cowbo. On spawn it knocks back every non-base troop at
 * positive x whose root isn't this horse and deals it 3 damage. It also flings the stable doors
 * with a random spin and sideways speed. Each frame it drops targets that have an Air Coll child,
 * sets the still animation from either target and turns the pivot toward the target. It frees the
 * rider when the rider's health falls under half or the horse's health reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MountedHorseBehavior : MonoBehaviour
{
    public TroopBehavior cowbo;

    TroopBehavior tB
    {
        get { return GetComponent<TroopBehavior>(); }
    }

    Transform pivot
    {
        get { return transform.Find("Sprite").Find("Pivot"); }
    }

    Quaternion startRot;

    // Start is called before the first frame update
    void Start()
    {
        startRot = pivot.rotation;

        foreach(TroopBehavior troop in FindObjectsOfType<TroopBehavior>())
        {
            if(troop.transform.root != transform && !troop.isBase)
            {
                if (troop.transform.position.x > 0)
                {
                    StartCoroutine(troop.KnockBack());
                    troop.knockAmount -= 1;
                    troop.TakeDamage(3, this.gameObject);
                }
            }
        }

        cowbo.GetComponent<Rigidbody2D>().isKinematic = true;

        Transform doors = GameObject.Find("Stable Doors").transform;
        // Random.Range(0, 2) on ints returns 0 or 1, so each value picks one of two signs: a spin
        // of ±50 and a sideways speed of ±3.
        int rotation = Random.Range(0, 2);
        if (rotation == 0) { rotation = -50; } else { rotation = 50; }
        int direction = Random.Range(0, 2);
        if (direction == 0) { direction = -3; } else { direction = 3; }

        if (doors.GetComponent<Rigidbody2D>())
        {
            Rigidbody2D rB = doors.GetComponent<Rigidbody2D>();
            rB.isKinematic = false;
            rB.angularVelocity = rotation;
            rB.velocity = new Vector2(direction, Random.Range(6f, 7f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Targets with an Air Coll child are cleared, so the pivot returns to its start rotation
        // instead of aiming at them.
        if(tB.target && tB.target.transform.Find("Air Coll"))
        {
            tB.target = null;
        }

        for (int i = 0; i < tB.targets.Count; i++)
        {
            if (!tB.targets[i])
                tB.targets.Remove(tB.targets[i]);
        }


        if (!tB.target  && !cowbo.target)
        {
            GetComponent<Animator>().SetBool("still", false);
        }
        else
        {
            GetComponent<Animator>().SetBool("still", true);
        }

        TrackTarget();

        // Below half health, for example 4 of 10, the rider leaves the horse hierarchy and walks
        // as a free troop at speed 1.2.
        if(cowbo && cowbo.health < (cowbo.maxHealth / 2))
        {
            cowbo.GetComponent<Rigidbody2D>().isKinematic = false;
            cowbo.noKnockback = false;
            cowbo.transform.parent = null;
            cowbo.speed = 1.2f;
            cowbo.GetComponent<Animator>().SetBool("stop", false);
        }

        // A dismounted rider may be dead and gone while the horse lives on.
        if (cowbo && cowbo.target)
        {
            cowbo.GetComponent<Animator>().SetBool("stop", false);
        }
        else if(cowbo && cowbo.transform.root == transform)
        {
            cowbo.GetComponent<Animator>().SetBool("stop", true);
        }

        if(tB.health <= 0)
        {
            if (cowbo)
            {
                cowbo.transform.parent = null;
                cowbo.GetComponent<Rigidbody2D>().isKinematic = false;
                cowbo.noKnockback = false;
            }
            tB.noKnockback = false;
        }
    }

    private void TrackTarget()
    {
        if (tB.target)
        {
            // Atan2 gives the pivot-to-target angle in radians, and the pivot eases toward
            // Euler(0, 180, 90 - degrees); a target straight to the right gives z = 90.
            float angle = Mathf.Atan2(tB.target.transform.position.y - pivot.position.y, tB.target.transform.position.x - pivot.position.x);
            float rotationZ = Mathf.Rad2Deg * angle;
            pivot.rotation = Quaternion.Lerp(pivot.rotation, Quaternion.Euler(0, 180, -rotationZ + 90), Time.deltaTime * 5f);
        }
        else
        {
            // Without a target the pivot snaps back to the rotation it had at spawn.
            pivot.rotation = startRot;
        }
    }
}
