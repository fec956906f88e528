using UnityEngine;

/// <summary>
/// This only logs 2D trigger contacts for debugging.
/// </summary>
public class Testing : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerStay2D (Collider2D coll) {
       
        print(coll.gameObject.name);

    }

    void OnTriggerExit2D(Collider2D coll)
    {
       
        print("exit");

    }

}
