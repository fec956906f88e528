using UnityEngine;

public partial class CannonBehavior : MonoBehaviour
{
    public int rotationZ;
    public int force;
    public GameObject projectile;

    private TroopBehavior tB;

    private void Start ()
    {
        tB = GetComponent<TroopBehavior>();
    }

    private void Update ()
    {
        if (tB.target && tB.attCooldown <= 0)
        {
            Fire();
        }
    }

    private void Fire()
    {
        // The cooldown is reset before spawning, so Update fires again only after attDelay has
        // passed.
        tB.attCooldown = tB.attDelay;

        GameObject newProjectile = Instantiate(projectile, transform.position, transform.rotation);
        // rotationZ is added on top of the cannon's own rotation to tilt the projectile, which is
        // pushed along its tilted right.
        newProjectile.transform.eulerAngles += new Vector3(0, 0, rotationZ);
        newProjectile.GetComponent<Rigidbody2D>().AddForce(newProjectile.transform.right * force);
    }
}
