/*
 * Runs the final boss ending. When the boss's health reaches zero, it scatters the boss's
 * rigidbodies, hides the Canvas, kills every non-base troop and detaches a rocket that homes on
 * the goose object until it explodes within 2 units. The rocket field is null before the explosion
 * and after impact, and the Animator "exploded" flag keeps the explosion block from running twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class FinalLevelManager : MonoBehaviour {
    public RectTransform bottomBar;
    public RectTransform topBar;
    public GameObject rocket;
    private float timeToRocket = 0.5f;

    private void Start()
    {
        
    }

    private void Update () {
        // The boss is looked up by its clone name every frame; while it is absent, the explosion
        // branch is skipped.
        GameObject boss = GameObject.Find("Final Boss(Clone)");

        if (rocket == null && boss && boss.GetComponent<TroopBehavior>().health <= 0 && !GetComponent<Animator>().GetBool("exploded"))
        {
            Rigidbody2D[] rbs = boss.GetComponentsInChildren<Rigidbody2D>();

            foreach (Rigidbody2D rb in rbs)
            {
                // Each piece gets ±50 degrees per second of spin, ±3 horizontal speed and 6–7
                // upward speed, so the parts fly apart once made non-kinematic.
                int rotation = Random.Range(0, 2) == 0 ? -50 : 50;
                int direction = Random.Range(0, 2) == 0 ? -3 : 3;
                rb.isKinematic = false;
                rb.angularVelocity = rotation;
                rb.velocity = new Vector2(direction, Random.Range(6f, 7f));
            }

            GetComponent<Animator>().SetBool("exploded", true);
            GameObject.Find("Canvas").SetActive(false);

            TroopBehavior[] troops = FindObjectsOfType<TroopBehavior>();
            
            foreach (TroopBehavior troop in troops)
            {
                if (!troop.isBase)
                {
                    troop.TakeDamage(1000, gameObject);
                }
            }

            boss.transform.Find("Sprite").Find("Bottom").Find("Top").Find("Rocket Holster").Find("Plate").GetComponent<SpriteRenderer>().enabled = false;
            rocket = boss.transform.Find("Sprite").Find("Bottom").Find("Top").Find("Rocket Holster").Find("Rocket 3").gameObject;
            // Unparenting lets the rocket move in world space on its own instead of with the
            // falling boss parts.
            rocket.transform.parent = null;
            rocket.GetComponent<Animator>().enabled = true;
            rocket.transform.GetChild(0).gameObject.SetActive(true);
        }

        if (rocket != null)
        {
            timeToRocket -= Time.deltaTime;
            rocket.transform.Translate(rocket.transform.up * 35 * Time.deltaTime, Space.World);

            if (Vector2.Distance(rocket.transform.position, GameObject.Find("Hairy The Goose").transform.position) < 2)
            {
                Instantiate(FindObjectOfType<StuffHolder>().explosion, rocket.transform.position, Quaternion.identity);
                Destroy(rocket);
                rocket = null;
            }

            // The null check matters because the rocket may have been destroyed just above in the
            // same frame. Until timeToRocket passes zero, the rocket flies straight along its up
            // axis.
            if (timeToRocket < 0 && rocket)
            {
                Vector3 difference = GameObject.Find("Hairy The Goose").transform.position - rocket.transform.position;
                difference.Normalize();

                float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                // Atan2 gives the angle from the x axis to the target, and subtracting 90 aims the
                // sprite's up axis instead. For example, a target straight above gives 90 − 90 =
                // 0. Lerping by 3×deltaTime makes the rocket curve rather than snap.
                rocket.transform.rotation = Quaternion.Lerp(rocket.transform.rotation, Quaternion.Euler(0f, 0f, rotationZ - 90), Time.deltaTime * 3);
            }
        }
    }

    IEnumerator MoveBlackBars()
    {
        // Both bars are eased off screen toward ±700; the ease never lands on 700 exactly, so the
        // canvas holding them is hidden once the top bar is within 1 of it.
        while(topBar.localPosition.y < 699)
        {
            topBar.localPosition = Vector3.Lerp(topBar.localPosition, new Vector3(0, 700, 0), 3 * Time.deltaTime);
            bottomBar.localPosition = Vector3.Lerp(bottomBar.localPosition, new Vector3(0, -700, 0), 3 * Time.deltaTime);
            yield return null;
        }
        
        topBar.GetComponentInParent<Canvas>().enabled = false;
    }

    void DestroyBase()
    {
        GameObject.FindGameObjectWithTag("Enemy Base").GetComponent<TroopBehavior>().TakeDamage(100000, gameObject);
    }
}
