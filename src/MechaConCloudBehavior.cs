using UnityEngine;

public partial class MechaConCloudBehavior : MonoBehaviour
{
    public Transform hammerImage;
    public GameObject hammerPrefab;
    int additionalForce;

    void ThrowHammer()
    {
        if (GetComponent<TroopBehavior>().target && GetComponent<TroopBehavior>().target.GetComponent<TroopBehavior>().isBase)
        {
            // Once set it stays 150.
            additionalForce = 150;
        }

        GameObject h = Instantiate(hammerPrefab, hammerImage.position, hammerImage.rotation);
        // Throw force ranges from 550 to 600 along the hammer's left, plus the force for bases.
        h.GetComponent<Rigidbody2D>().AddForce(-h.transform.right * (Random.Range(450f, 500f) + 100f + additionalForce));
        h.GetComponent<Rigidbody2D>().AddTorque(350);
    }
}
