/*
 * Makes this object ride beneath a target troop each frame, copying the troop's sprite sorting
 * order and layer and flipping when the troop is on layer 9. It removes itself when the target is
 * gone, carries "Dolphin" in its name, or has died. A boat named with "Fast" raises the target's
 * speed once.
 */
using UnityEngine;

public class BoatBehavior : MonoBehaviour {

    public TroopBehavior target;

    bool spedUp;

    float zDelta;

    float offset;

    /// <summary>
    /// Set once the target has been seen with health above zero; only after that does a missing or
    /// dead target remove the boat.
    /// </summary>
    bool initiated;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (initiated && !target)
        {
            Destroy(gameObject);
            return;
        }

        if (target && target.name.Contains("Dolphin"))
        {
            Destroy(gameObject);
            return;
        }
        
        // The boat sits 0.75 below the target, or 1.0 once a layer-9 target sets offset to 0.25,
        // and 0.1 lower in z.
        transform.position = target.transform.position - new Vector3(0, 0.75f + offset, zDelta);
        if (transform.position.z == 0) print(target.transform.position);

        if (target && name.Contains("Fast") && !spedUp)
        {
            spedUp = true;
            // spedUp limits this to one multiplication, e.g. a speed of 5 becomes 6.5 once rather
            // than growing every frame.
            target.speed *= 1.3f;
        }

        // The resync runs only when the sorting orders differ, so the layer copy and flip happen
        // on the first frame and again whenever the target's order changes.
        if (GetComponent<SpriteRenderer>().sortingOrder != target.GetComponentInChildren<SpriteRenderer>().sortingOrder)
        {
            foreach (SpriteRenderer sR in GetComponentsInChildren<SpriteRenderer>())
            {
                sR.sortingOrder = target.GetComponentInChildren<SpriteRenderer>().sortingOrder;
            }
            gameObject.layer = target.gameObject.layer;

            if (GetComponent<TroopBehavior>())
            {
                transform.Find("Attack Point").gameObject.layer = target.transform.Find("Attack Point").gameObject.layer;
            }

            if (target.gameObject.layer == 9)
            {
                offset = 0.25f;
                transform.rotation = Quaternion.Euler(0, 180, 0);
                zDelta = 0.1f;
                if (transform.Find("Sprite"))
                {
                    transform.Find("Sprite").localPosition = new Vector3(transform.Find("Sprite").localPosition.x,
                        transform.Find("Sprite").localPosition.y, -transform.Find("Sprite").localPosition.z);
                }
            }
            else
            {
                zDelta = 0.1f;
            }


        }

        if (target && target.health > 0f) initiated = true;
        if (target.health <= 0f && initiated) Destroy(gameObject, 2f); 
    }
}
