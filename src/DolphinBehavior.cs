using UnityEngine;

public class DolphinBehavior : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // On death the mask and collider are turned off so the body shows and falls unmasked.
        if(GetComponent<TroopBehavior>().health <= 0)
        {
            GetComponent<TroopBehavior>().noKnockback = false;

            GetComponentInChildren<UnityEngine.UI.Mask>().enabled = false;
            GetComponent<CircleCollider2D>().enabled = false;
            transform.Find("Sprite").Find("Mask").GetComponent<UnityEngine.UI.Image>().enabled = false;
        }
    }
}
