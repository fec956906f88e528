/*
 * Shows a congratulations pause, then scrolls the credits panel upward until its local y reaches
 * 750, and activates the leave object once the separate credit timer runs out.
 */
using UnityEngine;

public partial class CreditsManager : MonoBehaviour {
    public float congratsTime;
    public float creditTime;
    public RectTransform scroll;
    public GameObject leave;

    void Start () {
		
	}

	void Update () {
        if (congratsTime > 0)
        {
            congratsTime -= Time.deltaTime;
        }
        else
        {
            creditTime -= Time.deltaTime;

            if (scroll.localPosition.y < 750)
            {
                scroll.Translate(transform.up * 500 * Time.deltaTime);
            }

            if (creditTime <= 0)
            {
                leave.SetActive(true);
            }
        }
	}
}
