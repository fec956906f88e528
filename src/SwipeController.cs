/*
 * Moves the camera between objects named "Page 0" to "Page 3" with horizontal swipes and eases
 * toward the current page each frame. The page index is saved in PlayerPrefs under "Area" so that
 * the next Start restores it.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour {

    /// <summary>
    /// 999 marks that no swipe is in progress. A press records the start x, and a drag past 100
    /// pixels ends the swipe.
    /// </summary>
    float xPosInitial = 999f;

    int cameraPos;

    // Use this for initialization
    void Start ()
    {
        // Start snaps straight to the saved page without lerping.
        cameraPos = PlayerPrefs.GetInt("Area");

        

        transform.position = GameObject.Find("Page " + cameraPos).transform.position;
    }
	
	// Update is called once per frame
	void Update () {

        PlayerPrefs.SetInt("Area", cameraPos);

        Swipe();

        transform.position = Vector3.Lerp(transform.position, GameObject.Find("Page " + (cameraPos)).transform.position, Time.deltaTime * 5f);
        
    }

    void Swipe()
    {
        if (Input.GetMouseButtonUp(0))
        {
            xPosInitial = 999f;
            return;
        }
        if(Input.GetMouseButtonDown(0) && xPosInitial == 999f)
        {
            xPosInitial = Input.mousePosition.x;
        }
        else
        {
            // Dragging right goes back a page and dragging left goes forward. For example, a press
            // at x 400 moved to 520 goes from page 2 to page 1, clamped at pages 0 and 3.
            if (Input.mousePosition.x > xPosInitial + 100f && xPosInitial != 999f)
            {
                xPosInitial = 999f;
                if (cameraPos != 0)
                {
                    cameraPos--;
                }
                return;
            }
            if (Input.mousePosition.x < xPosInitial - 100f && xPosInitial != 999f)
            {
                xPosInitial = 999f;
                if (cameraPos != 3) cameraPos++;
                return;
            }
        }
        
    }

}
