/*
 * Pushes the object left at speed every frame and destroys it once its x is below -25.
 */
using UnityEngine;

public class QuackyDuckMoveLeft : MonoBehaviour
{
    public float speed;

    void Update()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(-speed, 0);

        if(transform.position.x < -25){
            Destroy(gameObject);
        }
    }
}
