/*
 * Drives the main camera for touch. Awake scales both orthographic sizes by 1.7777 divided by the
 * screen aspect. Zoom toggles between the two sizes and swaps the magnifying-glass sprite. While
 * zoomed, a one-finger drag pans horizontally between xPosMin and xPosMax. WinZoom jumps to a
 * zoomed view near the enemy base or at the left bound. If a GameManager exists and its game isn't
 * playing, touches and Zoom are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchControlCamera : MonoBehaviour
{
    public int speed;
    public int xPosMin;
    public int xPosMax;

    public float orthoSizeUnzoomed;
    public float orthoSizeZoomed;

    float doubleTapDelay;

    float xTouchPos1;
    float xTouchPos2;

    public bool noZoom;

    public bool isShop;

    public int zoomYPos;

    public float baseOrthoSize;

   

    void Awake()
    {
       // On a 4:3 screen the aspect is 1.333, so ratioMulti is about 1.33 and the sizes grow by a
       // third. The visible width then matches what a 16:9 screen shows.
       float ratioMulti = 1.7777f / Camera.main.aspect;
        orthoSizeUnzoomed *= ratioMulti;
        orthoSizeZoomed *= ratioMulti;

        Camera.main.orthographicSize = orthoSizeUnzoomed;
        Camera.main.fieldOfView *= ratioMulti;
        // Zero counts as unset, so the zoomed camera height defaults to -2.
        if (zoomYPos == 0) zoomYPos = -2;
    }

    void Update()
    {
        float ratioMulti = 1.7777f / Camera.main.aspect;

        if (baseOrthoSize != 0)
        {
            Camera.main.orthographicSize = baseOrthoSize * ratioMulti;
        }
        if (Input.touchCount == 0) return;
        if (Input.touchCount == 1)
        {
            // In the shop, touches pan even over UI; elsewhere a touch over a UI element is
            // ignored.
            if ((!isShop && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) || isShop)
            {
                if (FindObjectOfType<GameManager>() && !FindObjectOfType<GameManager>().gameIsPlaying) return;
                // Panning only works at the zoomed size; otherwise the camera is held at the
                // origin.
                if (Camera.main.orthographicSize == orthoSizeZoomed)
                {
                    TouchPosition();
                    TouchBounds();
                }
                else
                {
                    transform.position = new Vector3(0, 0, -10);
                }
            }

        }
    }

    public void Zoom()
    {
        float ratioMulti = 1.7777f / Camera.main.aspect;

        if (FindObjectOfType<GameManager>() && !FindObjectOfType<GameManager>().gameIsPlaying) return;
        if (Camera.main.orthographicSize == orthoSizeUnzoomed)
        {
            GameObject.Find("Magnifying Glass").GetComponent<Image>().sprite = FindObjectOfType<StuffHolder>().zoomOut;
            transform.position = new Vector3(0, zoomYPos, -10);
            Camera.main.orthographicSize = orthoSizeZoomed;
        }
        else
        {
            GameObject.Find("Magnifying Glass").GetComponent<Image>().sprite = FindObjectOfType<StuffHolder>().zoomIn;
            transform.position = new Vector3(0, 0, -10);
            Camera.main.orthographicSize = orthoSizeUnzoomed + baseOrthoSize;
        }

    }

    void TouchPosition()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Get movement of the finger since last frame
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;

                // Move object across XY plane
                transform.Translate(-touchDeltaPosition.x * speed * Time.deltaTime, 0, 0);
            }
        }
    }

    void TouchBounds()
    {
        if (transform.position.x < xPosMin)
        {
            // The position is clamped 0.1 inside the bound and reset to the zoomYPos height; in
            // the shop, y is then forced to 0.
            transform.position = new Vector3(xPosMin + 0.1f, zoomYPos, -10);
        }

        if (transform.position.x > xPosMax)
        {
            transform.position = new Vector3(xPosMax - 0.1f, zoomYPos, -10);
        }

        if (isShop)
        {
            transform.position = new Vector3(transform.position.x, 0, -10);
        }
    }

    public void WinZoom(bool win)
    {
        if (win)
        {
            
            Camera.main.orthographicSize = orthoSizeZoomed;
            // A win centers the view 8 units left of the object tagged "Enemy Base".
            transform.position = new Vector3(GameObject.FindGameObjectWithTag("Enemy Base").transform.position.x - 8, zoomYPos, -10);
        }
        else
        {
            Camera.main.orthographicSize = orthoSizeZoomed;
            transform.position = new Vector3(xPosMin, zoomYPos, -10);
        }

    }
}
