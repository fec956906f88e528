/*
 * Each frame it feeds the animator two values. One is transformTime, a countdown held at 6 while
 * an attack-tagged state plays. The other is targetCount, taken from the troop's target list. With
 * no targets it pulses transformBack true for 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MechaConSandBehavior : MonoBehaviour
{
    float timeLeft;

    TroopBehavior tB
    {
        get { return GetComponent<TroopBehavior>(); }
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The timer counts down toward zero, and a value that overshoots below zero is reset to 0
        // on the next frame.
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
        }
        else
            timeLeft = 0;

        GetComponent<Animator>().SetFloat("transformTime", timeLeft);
        GetComponent<Animator>().SetInteger("targetCount", tB.targets.Count);

        if(tB.targets.Count == 0)
        {
            StartCoroutine(ToggleStop());
        }

        if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("attack"))
        {
            timeLeft = 6;
        }
    }

    IEnumerator ToggleStop()
    {
        GetComponent<Animator>().SetBool("transformBack", true);

        yield return new WaitForSeconds(0.2f);

        GetComponent<Animator>().SetBool("transformBack", false);
    }
}
