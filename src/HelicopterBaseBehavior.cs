using UnityEngine;

public partial class HelicopterBaseBehavior : MonoBehaviour
{
    public GameObject bomb;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        // Drops one bomb per second at layer-8 troops, and none while any Bomber Powerup exists.
        if (coll.GetComponent<TroopBehavior>() && coll.gameObject.layer == 8 && GameObject.FindGameObjectsWithTag("Bomber Powerup").Length == 0 && GetComponent<TroopBehavior>().attCooldown <= 0)
        {
            // Spawned 1.5 units below the helicopter.
            Instantiate(bomb, transform.position - new Vector3(0, 1.5f, 0), transform.rotation);
            GetComponent<TroopBehavior>().attCooldown = 1;
        }
    }
}
