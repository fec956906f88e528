/*
 * Scrolls the level select between pages 0 to 4, stored in PlayerPrefs "Level Select Page", with
 * each page 90 units apart on x. Start snaps to the stored page and colors its "Page" indicator
 * red. Update eases toward that page each frame. Swipe turns a horizontal drag of more than 100
 * pixels into a one-page change and moves the red indicator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour {

    public RectTransform selected;
    bool goingOut;
    // Use this for initialization

    float xPosInitial = 999;
	void Start () {
        // Page 2 puts x at -180 and colors "Page 3", since indicator names count from 1.
        transform.position = new Vector3(PlayerPrefs.GetInt("Level Select Page") * -90, -1, 90);
        GameObject.Find("Page " + (PlayerPrefs.GetInt("Level Select Page") + 1)).GetComponent<Image>().color = Color.red;
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame moves a deltaTime * 5 fraction of the remaining distance, so a page change
        // glides in instead of jumping.
        transform.position = Vector3.Lerp(transform.position, new Vector3(PlayerPrefs.GetInt("Level Select Page") * -90, -1, 90), Time.deltaTime * 5);
        Swipe();


	}

    void Swipe()
    {
        if(Input.GetMouseButtonUp(0))
        {
            // 999 marks that no drag is in progress; releasing the button cancels the drag.
            xPosInitial = 999;
            return;
        }

        if(Input.GetMouseButtonDown(0) && xPosInitial == 999)
        {
                
            xPosInitial = Input.mousePosition.x;
                
                
        }
        else
        {
            // A drag to the right goes back a page and a drag to the left goes forward, clamped at
            // 0 and 4. Resetting to 999 means one drag changes at most one page.
            if (Input.mousePosition.x > xPosInitial + 100 && xPosInitial != 999)
            {
                xPosInitial = 999;
                
                if (PlayerPrefs.GetInt("Level Select Page") != 0)
                {
                    GameObject.Find("Page " + (PlayerPrefs.GetInt("Level Select Page") + 1)).GetComponent<Image>().color = Color.white;
                    PlayerPrefs.SetInt("Level Select Page", PlayerPrefs.GetInt("Level Select Page") - 1);
                    GameObject.Find("Page " + (PlayerPrefs.GetInt("Level Select Page") + 1)).GetComponent<Image>().color = Color.red;
                }
                
            }
            else if (Input.mousePosition.x < xPosInitial - 100 && xPosInitial != 999)
            {
                xPosInitial = 999;
                
                if(PlayerPrefs.GetInt("Level Select Page") != 4)
                {
                    GameObject.Find("Page " + (PlayerPrefs.GetInt("Level Select Page") + 1)).GetComponent<Image>().color = Color.white;
                    PlayerPrefs.SetInt("Level Select Page", PlayerPrefs.GetInt("Level Select Page") + 1);
                    GameObject.Find("Page " + (PlayerPrefs.GetInt("Level Select Page") + 1)).GetComponent<Image>().color = Color.red;
                }

            }

        }
    }

    /// <summary>
    /// Sets the "shake" bool and clears it after 0.2 seconds of scaled time.
    /// </summary>
    IEnumerator Shake(Animator a)
    {
        a.SetBool("shake", true);

        yield return new WaitForSeconds(0.2f);

        a.SetBool("shake", false);
    }
}
