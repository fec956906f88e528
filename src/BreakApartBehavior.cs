/*
 * Breaks a damaged unit apart in stages, driven by the health of the TroopBehavior on the same
 * object. Each frame, Update compares health with thresholds derived from the number of breakable
 * pieces. It hands one piece at a time to BreakObject, which detaches the piece and throws it with
 * physics. Fire is added once at half health. At zero health, an explosion, a short-lived enlarged
 * Killzone and more fire are spawned once.
 */
using UnityEngine;

public class BreakApartBehavior : MonoBehaviour
{
    public Transform[] breakableObjects;
    private int objectNum;
    public int healthDelay;

    private TroopBehavior tB;
    private bool fireSpawned;
    private bool exploded;

    public float multiplier = 1;
    public bool spawnSmoke = true;

    private void Start ()
    {
        tB = GetComponent<TroopBehavior>();
    }

    private void Update ()
    {
        if (tB.health == tB.maxHealth)
        {
            // This is recomputed on every frame that health is full, so any value set from outside
            // is overwritten. For example, health 100 with 3 pieces gives 100 / 4 = 25.
            healthDelay = (int)tB.health / (breakableObjects.Length + 1);
        }

        // Thresholds fall by healthDelay per piece. With 25 and 3 pieces, piece 0 breaks at 75 or
        // below, piece 1 at 50 and piece 2 at 25. At most one piece breaks per frame, so a big hit
        // releases the rest over the following frames.
        if (tB.health <= healthDelay * (breakableObjects.Length - objectNum) && objectNum < breakableObjects.Length)
        {
            BreakObject(breakableObjects[objectNum]);
            objectNum++;
        }

        if (tB.health <= tB.maxHealth / 2 && !fireSpawned)
        {
            fireSpawned = true;

            if (transform.Find("Fire Point 1"))
            {
                GameObject fire = Instantiate(FindObjectOfType<StuffHolder>().fireConstant, transform.Find("Fire Point 1").position, Quaternion.identity);
                fire.transform.parent = transform;
            }
        }

        if (tB.health <= 0f && !exploded)
        {
            exploded = true;

            Instantiate(FindObjectOfType<StuffHolder>().explosion, transform.position, Quaternion.identity);

            if (transform.Find("Killzone"))
            {
                transform.Find("Killzone").gameObject.SetActive(true);
                transform.Find("Killzone").GetComponent<BoxCollider2D>().size *= 1.1f;
                Destroy(transform.Find("Killzone").gameObject, 1);
            }

            for (int i = 2; i <= 4; i++)
            {
                // Fire points are taken in order from 2 to 4, and the first missing one ends
                // Update. Because exploded is already set, this block does not run again.
                if (transform.Find("Fire Point " + i) == null)
                    return;

                Vector2 pos = transform.Find("Fire Point " + i).position;
                GameObject fire = Instantiate(FindObjectOfType<StuffHolder>().fireConstant, pos, Quaternion.identity);
                fire.transform.parent = transform;
            }
        }
    }

    private void BreakObject(Transform t)
    {
        if (name.Contains("Final"))
            Destroy(GetComponent<Animator>());

        t.parent = null;

        foreach (var renderer in t.GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.sortingLayerName = "UI";
        }

        int rotateTo = Random.Range(0, 2) == 0 ? -50 : 50;
        int hSpeed = Random.Range(0, 2) == 0 ? -3 : 3;

        if (t.GetComponent<Rigidbody2D>())
        {
            Rigidbody2D rb2d = t.GetComponent<Rigidbody2D>();
            rb2d.isKinematic = false;
            rb2d.angularVelocity = rotateTo;
            rb2d.velocity = new Vector2(hSpeed, Random.Range(6f, 7f)) * multiplier;
        }

        if (t.GetComponent<Rigidbody>())
        {
            Rigidbody rb3d = t.GetComponent<Rigidbody>();
            rb3d.isKinematic = false;
            rb3d.angularVelocity = new Vector3(1, 1, 1) * rotateTo;
            rb3d.velocity = new Vector2(hSpeed, Random.Range(6f, 7f)) * multiplier;
            // Only pieces with a 3D Rigidbody are destroyed here, after about five seconds.
            Destroy(rb3d.gameObject, 5 + Random.Range(-0.1f, 0.1f));
        }

        if (spawnSmoke)
        {
            GameObject smoke = Instantiate(FindObjectOfType<StuffHolder>().smokeConstant, t.position, Quaternion.identity);
            smoke.transform.parent = transform;
        }
    }
}
