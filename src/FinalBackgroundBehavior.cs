/*
 * Faces a background sprite left or right at random on start, then flips it 180° about Y after a
 * first delay of 1–8 seconds and every 4–8 seconds after that.
 */
using UnityEngine;

public class FinalBackgroundBehavior : MonoBehaviour {
    private float flipDelay;

    private void Start () {
        flipDelay = Random.Range(1f, 8f);

        if (Random.Range(0, 2) == 0)
        {
            transform.eulerAngles = new Vector2(0, 0);
        }
        else
        {
            transform.eulerAngles = new Vector2(0, 180);
        }
    }

	private void Update () {
        flipDelay -= Time.deltaTime;
        
        if (flipDelay <= 0)
        {
            transform.Rotate(new Vector3(0, 180, 0));
            flipDelay = Random.Range(4f, 8f);
        }
	}
}
