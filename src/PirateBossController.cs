/*
 * Per-frame behaviours for several troop types, each driven by a TroopBehavior on the same object.
 * The pirate boss watches its raft's health to switch raft animations and re-enable the enemy
 * spawner. When its own health reaches zero it saves progress, checks achievements and starts a
 * coroutine that sinks the ship amid timed explosions, and its trigger flings touching troops
 * away. The parrot moves its sprite to its target during attack-tagged states, and the duck
 * retargets the highest-attack troop on a cooldown. The shielded troop moves its own damage onto a
 * separate shield, and the grenadier lobs grenades while attacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PirateBossController : MonoBehaviour
{
    void Start()
    {

    }

    public Animator pirateRaft;
    public Animator a;
    public GameObject cannonSmoke, cannonExplosion;
    void Update()
    {
        // The raft's health is read from the TroopBehavior on the raft or its parents; below 20
        // the attacked flag is set again on every frame that health stays low.
        if (a && pirateRaft.GetComponentInParent<TroopBehavior>().health < 20)
        {
            pirateRaft.SetBool("attacked", true);
        }
        // Once a is destroyed after 1.4 seconds it tests false, so this block, including the
        // spawner enable, repeats only until then.
        if (a && pirateRaft.GetComponentInParent<TroopBehavior>().health <= 0)
        {
            a.SetBool("enter", true);
            Destroy(a, 1.4f);
            FindObjectOfType<EnemySpawner>().enabled = true;
        }

        // The exploded flag makes the save, the achievement check and the coroutine run once,
        // though health stays at or below zero on later frames.
        if (GetComponent<TroopBehavior>().health <= 0 && !exploded)
        {
            PlayerPrefs.SetInt("Area 4 Boss", 4);
            FindObjectOfType<AchievementManager>().CheckAchievements();

            exploded = true;
            StartCoroutine(ExplodeShip());
        }
    }
    private bool exploded;
    /// <summary>
    /// Turns off the collider, gravity and every TroopBehavior on the ship and its children, then
    /// sinks at 2 units per second while placing one explosion at each of the first four children
    /// of Explosion Points, 0.5 to 1.5 seconds apart; it needs at least four such children.
    /// </summary>
    IEnumerator ExplodeShip()
    {
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().gravityScale = 0;
        TroopBehavior[] children = GetComponentsInChildren<TroopBehavior>();
        foreach (TroopBehavior c in children)
        {
            c.enabled = false;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, -2);
        for (int i = 0; i < 4; i++)
        {print("LLAA");
            Instantiate(cannonExplosion, transform.Find("Explosion Points").GetChild(i).position, Quaternion.identity);
            GetComponent<TroopBehavior>().PlayAttackSound();
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The offset from the boss is clamped to length 1, then scaled by 50: a troop 3 units to
        // the right leaves at (50, 0), one 0.5 units away at (25, 0). It also spins and is
        // destroyed after 5 seconds.
        Rigidbody2D rb = collision.GetComponent<Rigidbody2D>();
        if (collision.GetComponent<TroopBehavior>())
        {
            collision.GetComponent<TroopBehavior>().enabled = false;
            rb.isKinematic = false;
            rb.velocity = Vector2.ClampMagnitude((collision.transform.position - transform.position),1)  * 50;
            rb.AddTorque(500);
            Destroy(collision.gameObject, 5f);
        }
    }
}
public partial class PirateParrotBehavior : MonoBehaviour
{
    TroopBehavior tB { get { return GetComponent<TroopBehavior>(); } }
    public GameObject sprite;

    void Update()
    {
        if (tB.target)
        {
            // During an attack-tagged state on layer 0 the sprite covers deltaTime times 10 of its
            // remaining gap to 2 units right of the target's Sprite child each frame; otherwise it
            // eases back to the local origin at half that rate.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("attack"))
            {
                sprite.transform.position = Vector3.Lerp(sprite.transform.position, tB.target.transform.Find("Sprite").position + new Vector3(2, 0, 0), Time.deltaTime * 10f);    
            }
            else
            {
                sprite.transform.localPosition = Vector3.Lerp(sprite.transform.localPosition, Vector3.zero, Time.deltaTime * 5f); 
            }
        }
        else
        {
            sprite.transform.localPosition = Vector3.Lerp(sprite.transform.localPosition, Vector3.zero, Time.deltaTime * 5f);
        }
    }
}
public class SageDuckBehavopr : MonoBehaviour
{
    float cooldown;

    TroopBehavior tB;
    void Update()
    {
        tB = GetComponent<TroopBehavior>();
        List<TroopBehavior> troops = GetComponent<TroopBehavior>().targets;

        // With an empty list the cooldown keeps falling, so the next non-empty list is handled at
        // once. Ties keep the earliest troop, and each pick resets the cooldown to 0.2 seconds.
        cooldown -= Time.deltaTime;
        if (cooldown > 0 || troops.Count == 0)
            return;

        TroopBehavior strongestTroop = null;
        for (int i = 0; i < troops.Count; i++)
        {
            if (!strongestTroop || troops[i].attack > strongestTroop.attack)
            {
                strongestTroop = troops[i];
                cooldown = 0.2f;
            }
        }

        tB.target = strongestTroop.gameObject;
    }
}
public class ShieldedTroopBehavior : MonoBehaviour
{
    public TroopBehavior shield;

    TroopBehavior tB;
    public AudioClip clang;
    public AudioClip shieldBreak;

    void Start()
    {
        tB = GetComponent<TroopBehavior>();
        // noBlood stays true while the shield exists; Update clears it once the shield is gone.
        tB.noBlood = true;
        lastHealth = shield.maxHealth;
    }
    float lastHealth;
    void Update()
    {
        if (!shield)
        {
            tB.noBlood = false;
            return;
        }
        // Keeps the shield drawn at the same sorting order as the troop's sprite.
        if(shield.GetComponentInChildren<SpriteRenderer>().sortingOrder != GetComponentInChildren<SpriteRenderer>().sortingOrder)
        {
            shield.GetComponentInChildren<SpriteRenderer>().sortingOrder = GetComponentInChildren<SpriteRenderer>().sortingOrder;
        }

        // This check runs before the damage transfer below, so damage moved onto the shield in one
        // frame is heard on the next.
        if (shield.health < lastHealth)
        {
            shield.GetComponent<AudioSource>().Stop();
            shield.GetComponent<AudioSource>().Play();
            lastHealth = shield.health;
        }

        // Damage to the troop moves onto the shield and the troop is healed to full: with max 10
        // and health 7, the shield loses 3.
        if(shield && tB.health < tB.maxHealth)
        {
            shield.health -= tB.maxHealth - tB.health;
            tB.health = tB.maxHealth;
        }
        // The shield is hidden and disabled at once but destroyed only after 0.5 seconds, so its
        // break clip can play. Clearing the reference lets the top branch restore blood.
        if(shield && shield.health <= 0)
        {
            shield.GetComponent<AudioSource>().clip = shieldBreak;
            shield.GetComponent<AudioSource>().pitch = 1;
            shield.GetComponent<AudioSource>().Stop();
            shield.GetComponent<AudioSource>().Play();
            shield.GetComponentInChildren<SpriteRenderer>().enabled = false;
            shield.enabled = false;
            Destroy(shield.gameObject, 0.5f);
            shield = null;
        }
    }
}
public partial class SoldierGrenadeBehavior : MonoBehaviour
{
    public GameObject grenade;
    TroopBehavior tB;
    void Start()
    {
        tB = GetComponent<TroopBehavior>();
        grenadePoint = transform.Find("Grenade Point");
    }

    float delay;

    Transform grenadePoint;
    // Update is called once per frame
    void Update()
    {
        // Delay starts at zero, so the first throw comes on the first attacking frame; after that
        // there is at most one every 0.5 seconds, pushed left and up along the grenade's own axes.
        delay -= Time.deltaTime;
        if (tB.isAttacking && delay <= 0)
        {
            delay = 0.5f;
            GameObject g = Instantiate(grenade, grenadePoint.position, Quaternion.identity);
            g.GetComponent<Rigidbody2D>().AddForce(g.transform.right * - 1300);
            g.GetComponent<Rigidbody2D>().AddForce(g.transform.up * 700);
        }
    }
}
