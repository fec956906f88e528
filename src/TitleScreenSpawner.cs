/*
 * Every 0.1 seconds this drops a falling sprite of a random troop from TroopHolder. Each sprite
 * gets a random x, size, tilt, spin and light gravity, and it is destroyed after 9 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleScreenSpawner : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SpawnDuck());
    }

    IEnumerator SpawnDuck()
    {
        TroopHolder tH = FindObjectOfType<TroopHolder>();
        // This rerolls until a troop with a "T" value of 5 or less is found. If every troop is
        // above 5, the reroll is skipped and no duck falls.
        int random = Random.Range(0, tH.troops.Length);
        bool anyOwned = false;
        for (int i = 1; i <= tH.troops.Length; i++)
        {
            // The keys are 1-based, so troops[0] pairs with "T1".
            anyOwned |= PlayerPrefs.GetInt("T" + i) <= 5;
        }
        while (anyOwned && PlayerPrefs.GetInt("T" + (random + 1)) > 5)
        {
            random = Random.Range(0, tH.troops.Length);
        }
        TroopHolder.Troop t = tH.troops[random];
        if (PlayerPrefs.GetInt("T" + (random + 1)) <= 5)
        {
            GameObject g = new GameObject();
            // Integer Random.Range excludes its upper bound, so x is a whole number from -10 to 9.
            g.transform.position = new Vector2(Random.Range(-10, 10), 10);
            g.transform.localScale *= Random.Range(0.8f, 1f);
            g.transform.Rotate(Vector3.forward * Random.Range(-30f, 30f));
            g.AddComponent<Rigidbody2D>().AddTorque(Random.Range(-30f, 30f));
            g.GetComponent<Rigidbody2D>().gravityScale = Random.Range(0.05f, 0.15f);
            g.GetComponent<Rigidbody2D>().angularDrag = 0;
            g.AddComponent<SpriteRenderer>().sortingLayerName = "Troops";
            g.GetComponent<SpriteRenderer>().sprite = t.prefab.GetComponentInChildren<SpriteRenderer>().sprite;
            Destroy(g, 9f);
        }

        yield return new WaitForSeconds(0.1f);
        // Starting the coroutine again from inside itself repeats the spawn for as long as this
        // object lives.
        StartCoroutine(SpawnDuck());
    }
}
