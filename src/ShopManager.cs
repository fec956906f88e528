/*
 * Drives the shop screen. Horizontal mouse swipes move cameraPos between -1, 0 and 1, and each
 * frame moveThing eases toward x 14, 0 or -14. Clicks are raycast with 3D physics: hitting a
 * DuckShopButton selects it, hitting a non-Button collider clears the selection, and hitting the
 * "Anvil" collider opens the Upgrader. The buy and info buttons are interactable only while a duck
 * is selected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// manages shop ui and selection system for ducks
/// </summary>
public partial class ShopManager : MonoBehaviour
{
    private float xPosInitial;
    private int cameraPos;

    public Transform moveThing;
    public GameObject selected, buyButton, infoButton;

    void Start()
    {
        xPosInitial = 999;
    }

    void Update()
    {
        if (GameObject.FindGameObjectWithTag("Pause Board"))
        {
        }

        Swipe();

        switch (cameraPos)
        {
            case -1:
                // A lerp factor of 5 times deltaTime closes about that fraction of the remaining
                // gap each frame, so the motion slows near the target.
                moveThing.position = Vector3.Lerp(moveThing.position, new Vector3(14, 0, -10), 5 * Time.deltaTime);
                break;
            case 0:
                moveThing.position = Vector3.Lerp(moveThing.position, new Vector3(0, 0, -10), 5 * Time.deltaTime);
                break;
            case 1:
                moveThing.position = Vector3.Lerp(moveThing.position, new Vector3(-14, 0, -10), 5 * Time.deltaTime);
                break;
        }

        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rh;

        if (Physics.Raycast(r, out rh))
        {
            if (Input.GetMouseButtonDown(0) && selected && !rh.collider.GetComponent<Button>())
            {
                // The gray highlight is reapplied every frame only to the current selection, so
                // the old button is reset to white here.
                selected.GetComponent<Image>().color = Color.white;
                selected = null;
            }


            if(Input.GetMouseButtonDown(0) && rh.collider.name == "Anvil")
            {
                GameObject.Find("Upgrader").GetComponent<Animator>().SetBool("closed", false);
            }            

            if (Input.GetMouseButtonDown(0) && rh.collider.GetComponent<DuckShopButton>())
            {
                selected = rh.collider.gameObject;
            }
        }

        if (selected)
        {
            selected.GetComponent<Image>().color = Color.gray;
            buyButton.GetComponent<Button>().interactable = true;
            infoButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            buyButton.GetComponent<Button>().interactable = false;
            infoButton.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// An xPosInitial of 999 means no drag is in progress, and a press records the start x. Once
    /// the pointer is more than 100 pixels right, cameraPos drops (minimum -1); more than 100
    /// pixels left, it rises (maximum 1). Tracking then stops until the next press. Example: a
    /// press at 300 dragged to 410 moves cameraPos from 0 to -1, so the target becomes x 14.
    /// </summary>
    private void Swipe()
    {
        if (Input.GetMouseButtonUp(0))
        {
            xPosInitial = 999;
            return;
        }

        if (Input.GetMouseButtonDown(0) && xPosInitial == 999)
        {
            xPosInitial = Input.mousePosition.x;
        }
        else
        {
            if (Input.mousePosition.x > xPosInitial + 100 && xPosInitial != 999)
            {
                xPosInitial = 999;
                if (cameraPos != -1)
                {
                    cameraPos--;
                }
                return;
            }
            if (Input.mousePosition.x < xPosInitial - 100 && xPosInitial != 999)
            {
                xPosInitial = 999;
                if (cameraPos != 1)
                {
                    cameraPos++;
                }
                return;
            }
        }
    }
}
