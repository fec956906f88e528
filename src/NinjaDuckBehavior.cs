/*
 * Stages a ninja troop's entrance. Half a second after spawning, it hides its sprite and collider,
 * freezes its vertical position, leaves a spinning wood decoy and smoke, and then slides along its
 * right each frame. The first frame its TroopBehavior has a target, it reappears with smoke, its
 * collider, its sprite and normal physics, and the slide ends. Troops in its trigger are listed
 * only after the teleport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NinjaDuckBehavior : MonoBehaviour
{
    bool teleported;
    bool triggered;
    bool finished;
    List<Collider2D> triggers = new List<Collider2D>();
    public GameObject smoke, woodPrefab;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Teleport());
    }

    // Update is called once per frame
    void Update()
    {
        if(teleported && !finished)
        {
            // The step is a fixed 0.5 per frame, not scaled by frame time.
            transform.Translate(transform.right * 0.5f);
        }

        if(GetComponent<TroopBehavior>().target && !finished)
        {
            // Setting finished first makes Reappear run once and stops the slide.
            finished = true;
            Reappear();
        }
    }

    void Reappear()
    {
        GetComponent<TroopBehavior>().enabled = true;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<CircleCollider2D>().enabled = true;
        GetComponentInChildren<SpriteRenderer>().enabled = true;
        Instantiate(smoke, transform.position, transform.rotation);
        // The final constraints freeze rotation only, which drops the vertical lock set during the
        // teleport.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if (!triggers.Contains(coll) && coll.GetComponent<TroopBehavior>() && teleported)
        {
            triggers.Add(coll);
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (triggers.Contains(coll) && coll.GetComponent<TroopBehavior>() && teleported )
        {
            triggers.Remove(coll);
        }
    }

    IEnumerator Teleport()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
        GetComponent<TroopBehavior>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponentInChildren<SpriteRenderer>().enabled = false;

        // From here on, Update slides the hidden troop and the trigger callbacks start tracking
        // troops.
        teleported = true;

        GameObject wood = Instantiate(woodPrefab, transform.position, transform.rotation);
        Instantiate(smoke, transform.position, transform.rotation);
        wood.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 3);
        wood.GetComponent<Rigidbody2D>().AddTorque(Random.Range(50, 100));

        transform.Translate(new Vector3(0, 0.5f, 0));
    }
}
