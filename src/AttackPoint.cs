using UnityEngine;

public class AttackPoint : MonoBehaviour {

    public bool isTriggered;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Only colliders named "Attack Point" count. This stays true until one of them exits, even
        // if another is still inside.
        if (coll.gameObject.name == "Attack Point")
        {
            isTriggered = true;
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.name == "Attack Point")
        {
            isTriggered = false;
        }
    }
}
