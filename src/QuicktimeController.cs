/*
 * Slows game time for a quick-time event that the player clears by clicking every target image or,
 * in QTEvent, by swiping in a given direction. Update maps slowTime to the time scale, keeps every
 * AudioSource pitch equal to Time.timeScale and restores time once the targets list empties.
 * QTEvent clears slowTime and shouldSlowDown on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class QuicktimeController : MonoBehaviour {
    IEnumerator coroutine;
    public float slowTime;
    public bool shouldSlowDown;
    public List<GameObject> targets;
    public GameObject targetsParent;

    public QuicktimeController()
    {
        targets = new List<GameObject>();
    }

    private void Update()
    {
        if (slowTime < 2 && shouldSlowDown)
        {
            // Lerp clamps t to 0–1, so timeScale is 1 at slowTime 0, 0.5 at 0.5, and 0 from 1 up
            // to 2.
            Time.timeScale = Mathf.Lerp(1, 0, slowTime);
        }

        // Entering this window latches shouldSlowDown, which only a successful QTEvent clears.
        if (slowTime > 0.2f && slowTime < 0.5f)
        {
            shouldSlowDown = true;
        }
        
        AudioSource[] sfx = FindObjectsOfType<AudioSource>();
        foreach (AudioSource sound in sfx)
        {
            sound.pitch = Time.timeScale;
        }
        
        if (targets.Count == 0 && targetsParent)
        {
            // Clearing targetsParent makes this reset run once.
            targetsParent = null;
            Time.timeScale = 1;
        }
        else if (Input.GetMouseButtonDown(0) && targetsParent && targetsParent.activeInHierarchy)
        {
            Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Reading targets[0] is safe here, because an empty list with targetsParent set takes
            // the branch above.
            GameObject closest = targets[0];

            foreach (GameObject target in targets)
            {
                if (Vector2.Distance(target.transform.position, clickPos) < Vector2.Distance(closest.transform.position, clickPos))
                {
                    closest = target;
                }
            }

            if(Vector2.Distance(clickPos, closest.transform.position) <= 50)
            {
                targets.Remove(closest);
                closest.GetComponent<Image>().enabled = false;
            }
        }
    }

    void SlowDown()
    {
        coroutine = CoSlowDown();
        StartCoroutine(coroutine);
    }

    IEnumerator CoSlowDown()
    {
        // deltaTime shrinks along with timeScale, so the ease slows down; it stops at 0.05 and
        // snaps to 0.
        while (Time.timeScale > 0.05f)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 11.5f * Time.deltaTime);
            yield return null;
        }

        Time.timeScale = 0;
    }
    
    IEnumerator QTEvent(int angle)
    {
        // Converts degrees to a direction. For example, angle 90 gives horiz ≈ 0 and vert 1, so
        // any swipe of at least 200 pixels that does not move downward passes.
        float rad = (Mathf.PI * angle) / 180;
        Vector2 mousePosDown = new Vector2();
        Vector2 mousePosUp = new Vector2();
        float horiz = Mathf.Cos(rad);
        float vert = Mathf.Sin(rad);

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePosDown = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                mousePosUp = Input.mousePosition;

                bool success = true;

                if (horiz > 0.1f && (mousePosUp.x < mousePosDown.x) ||
                    horiz < -0.1f && (mousePosUp.x > mousePosDown.x) ||
                    vert > 0.1f && (mousePosUp.y < mousePosDown.y) ||
                    vert < -0.1f && (mousePosUp.y > mousePosDown.y) ||
                    (mousePosUp - mousePosDown == new Vector2(0, 0)) ||
                    Vector2.Distance(mousePosUp, mousePosDown) < 200)
                {
                    success = false;
                }
                
                if (success)
                {
                    Time.timeScale = 1;
                    slowTime = 0;
                    shouldSlowDown = false;
                    yield break;
                }
                else
                {
                    // Both positions reset so the next release is measured from a fresh press.
                    mousePosDown = new Vector2();
                    mousePosUp = new Vector2();
                }
            }

            yield return null;
        }
    }
}
