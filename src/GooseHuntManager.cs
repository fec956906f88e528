/*
 * Each left click moves the crosshair to the mouse's world position. Aim also runs every frame.
 */
using UnityEngine;

public partial class GooseHuntManager : MonoBehaviour
{
    public GameObject crosshair;

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0)){
            Shoot();
        }
        
        Aim();
    }

    void Shoot(){
        
        // Converting to Vector2 drops z, so the crosshair is placed at z = 0.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        crosshair.transform.position = mousePos;
    }

    void Aim(){
    }
}
