/*
 * Keeps the slot's first child as its duck button and eases it toward the slot's center. Once a
 * game is playing and the button is centered, it turns off the slot's collider and this script.
 */
using UnityEngine;

public partial class SlotScript : MonoBehaviour
{
    public GameObject duckButton;

    // Update is called once per frame
    void Update()
    {
        if (transform.childCount == 0)
        {
            duckButton = null;
            return;
        }

        if (FindObjectOfType<GameManager>() && FindObjectOfType<GameManager>().gameIsPlaying && duckButton &&
            duckButton.transform.localPosition == new Vector3(0f, 0f, 0f))
        {
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<SlotScript>().enabled = false;
        }

        if (transform.childCount >= 1 && !duckButton)
        {
            duckButton = transform.GetChild(0).gameObject;
        }

        if (duckButton && duckButton.transform.localPosition != new Vector3(0f, 0f, 0f))
        {
            // Each frame covers deltaTime*4 of the remaining distance, about 7% at 60 fps, so the
            // button slows as it nears center.
            duckButton.transform.localPosition = Vector3.Lerp(duckButton.transform.localPosition, new Vector3(0f, 0f, 0f), Time.deltaTime * 4f);
        }
    }
}
