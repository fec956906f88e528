/*
 * Shakes the main camera once each time an object tagged "Explosion" appears, then puts the camera
 * back where it started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float shake;
    public float magnitude = 0.7f;
    bool exploded;
    
    void Update()
    {
        // The exploded flag blocks a restart until no such object remains.
        if (GameObject.FindGameObjectWithTag("Explosion") && !exploded)
        {
            exploded = true;
            shake = 0.4f;
            StartCoroutine(Shake());
        }

        if (!GameObject.FindGameObjectWithTag("Explosion"))
        {
            exploded = false;
        }
    }

    public IEnumerator Shake()
    {
        Vector3 originPos = Camera.main.transform.position;

        float elapsed = 0f;

        while (elapsed < shake)
        {

            elapsed += Time.deltaTime;
            float percentComplete = elapsed / shake;
            // The shake runs at full strength for the first 75% of its time, then falls linearly
            // to zero; at 87.5% the damper is 1 - (3.5 - 3) = 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originPos.x + x, originPos.y + y, originPos.z);

            yield return new WaitForEndOfFrame();
        }

        // The camera returns to where it stood when the shake began.
        Camera.main.transform.position = originPos;
    }
}
