/*
 * Each time the sprite renderer becomes enabled, applies a random scale and a random muzzle flash
 * sprite once. Disabling the renderer clears the flag, so the next showing gets new values.
 */
using UnityEngine;

public class MuzzleFlashChanger : MonoBehaviour
{
    bool flashApplied;
    float size;
    void Start()
    {
        size = transform.localScale.x;
    }

    void Update()
    {
        if(GetComponent<SpriteRenderer>().enabled && !flashApplied){
            // Adds 0.7 to 1.3 to the original x scale, chosen separately for each axis.
            transform.localScale = new Vector2(size + Random.Range(0.7f, 1.3f), size + Random.Range(0.7f, 1.3f));
            // The integer range is exclusive of its upper bound, so it picks indices 0 to 5.
            GetComponent<SpriteRenderer>().sprite = FindObjectOfType<StuffHolder>().muzzleFlashes[Random.Range(0, 6)];

            flashApplied = true;
        }
        if(!GetComponent<SpriteRenderer>().enabled){
            flashApplied = false;
        }
    }
}
