/*
 * Gives the bullet one forward push when it starts, then each frame draws its line from its
 * position to one unit behind it along world z.
 */
using UnityEngine;

public class GooseHuntBulletController : MonoBehaviour
{
    void Start()
    {
        GetComponent<Rigidbody>().AddForce(transform.forward * 1000);
    }

    void Update()
    {
        GetComponent<LineRenderer>().SetPosition (0, transform.position);
        GetComponent<LineRenderer>().SetPosition (1, transform.position - new Vector3 (0, 0, 1));
    }
}
