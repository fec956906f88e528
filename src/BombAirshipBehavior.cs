/*
 * Drops the bomb prefab at this position while the attached TroopBehavior reports it is attacking,
 * at most once per second.
 */
using UnityEngine;

public partial class BombAirshipBehavior : MonoBehaviour {

    TroopBehavior tB;
    public GameObject bomb;

    float cooldown;

    // Use this for initialization
    void Start () {
        tB = GetComponent<TroopBehavior>();
    }
	
	// Update is called once per frame
	void Update () {
        if (tB.isAttacking && cooldown <= 0)
        {
            // The 1-second wait is counted down by frame time below.
            cooldown = 1f;
            Instantiate(bomb, transform.position, Quaternion.identity);
        }
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
        }
	}
}
