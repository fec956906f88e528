/*
 * Drives a boss unit on top of its TroopBehavior. Each frame it picks the current attack from the
 * target and pushes that attack's damage, delay and hit-box width into TroopBehavior. It also runs
 * a timed smash that knocks back and damages eligible troops anywhere in the scene. attackNum is
 * the shared state: Update, Smash and SetAttackValues read or write it, and it is also passed to
 * the Animator. Other coroutines shake and zoom the camera and, after death, save a progress
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BruteBehavior : MonoBehaviour
{
    private TroopBehavior tB;
    private BoxCollider2D bC;

    public float swingDmg;
    public float headbuttDmg;
    public float smashDmg;
    public GameObject smashParticles;

    public float swingDelay;
    public float headbuttDelay;
    public float smashDelay;

    public float regularCollX;
    public float smashCollX;

    public float countdown = 3;
    public int attackNum;

    private void Start ()
    {
        tB = GetComponent<TroopBehavior>();

        bC = transform.Find("Attack Point").GetComponent<BoxCollider2D>();
    }

    private void Update ()
    {
        countdown -= Time.deltaTime;
        // Stats are applied from the attackNum left by the previous frame, so the target check
        // below only takes effect on the next frame.
        SetAttackValues();

        GetComponent<Animator>().SetInteger("attackNum", attackNum);

        if (tB.target)
        {
            // A base target selects the headbutt. Otherwise the swing is selected, unless a smash
            // (2) is underway, which is left alone.
            if (tB.target.GetComponent<TroopBehavior>().isBase)
                attackNum = 1;
            else if (attackNum != 2)
                attackNum = 0;
        }

        if (countdown <= 0)
        {
            StartCoroutine(Smash());
            // The first smash comes when the initial 3 seconds run out. Later smashes come every
            // 15 to 24 seconds, because the integer Random.Range excludes 25.
            countdown = Random.Range(15, 25);
        }

        if (tB.health <= 0)
        {
            StartCoroutine(SetPlayerPrefs());
        }
    }
    
    private void SmashSingle()
    {
        foreach (TroopBehavior colliding in FindObjectsOfType<TroopBehavior>())
        {
            // Eligible troops are every non-base TroopBehavior in the scene that has no Air Coll
            // child and is not a brute, with no distance check. They are knocked back but not
            // damaged.
            if (colliding.isBase == false && !colliding.transform.Find("Air Coll") && !colliding.GetComponent<BruteBehavior>())
            {
                StartCoroutine(colliding.KnockBack());
                colliding.knockAmount--;
            }
        }
    }

    private IEnumerator Smash()
    {
        print("SMAAASH");

        // stop and attack are toggled across end-of-frame waits so the Animator sees each change.
        // attackNum is 2 only during these frames, and the 0.7 second cooldown follows.
        GetComponent<Animator>().SetBool("stop", true);
        attackNum = 2;
        GetComponent<Animator>().SetBool("attack", true);
        yield return new WaitForEndOfFrame();
        GetComponent<Animator>().SetBool("stop", false);
        GetComponent<Animator>().SetBool("attack", true);
        yield return new WaitForEndOfFrame();
        GetComponent<Animator>().SetBool("attack", false);
        attackNum = 0;
        tB.attCooldown = 0.7f;

        yield return new WaitForSeconds(0.6f);
        Destroy(Instantiate(smashParticles), 2);

        // Damage lands 0.6 seconds later, and only if the Animator is then in a state tagged
        // smash.
        if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("smash"))
        {
            foreach (TroopBehavior colliding in FindObjectsOfType<TroopBehavior>())
            {
                if (colliding.isBase == false && !colliding.transform.Find("Air Coll") && !colliding.GetComponent<BruteBehavior>())
                {
                    StartCoroutine(colliding.KnockBack());
                    colliding.knockAmount--;
                    colliding.TakeDamage(smashDmg, this.gameObject);
                }
            }
        }
    }

    private void StartShake()
    {
        StartCoroutine(ShakeCamera());
    }

    private IEnumerator ShakeCamera()
    {
        Destroy(Instantiate(smashParticles), 2);

        CameraShake cameraShake = Camera.main.GetComponent<CameraShake>();
        cameraShake.shake = .5f;
        cameraShake.magnitude = 0.4f;
        StartCoroutine(cameraShake.Shake());
        yield return new WaitForSeconds(0.5f);
        cameraShake.magnitude = 0.7f;
    }

    private void SetAttackValues()
    {
        // Values other than 0 to 2 leave the attack, delay and collider width unchanged. Only the
        // smash widens the Attack Point collider, to smashCollX.
        switch (attackNum)
        {
            case 0:
                tB.attack = swingDmg;
                tB.attDelay = swingDelay;
                bC.size = new Vector2(regularCollX, bC.size.y);
                break;
            case 1:
                tB.attack = headbuttDmg;
                tB.attDelay = headbuttDelay;
                bC.size = new Vector2(regularCollX, bC.size.y);
                break;
            case 2:
                tB.attack = smashDmg;
                tB.attDelay = smashDelay;
                bC.size = new Vector2(smashCollX, bC.size.y);
                break;
            default:
                break;
        }
    }

    private IEnumerator SetPlayerPrefs()
    {
        // After the two-second wait, the AchievementManager re-checks with the new value.
        yield return new WaitForSeconds(2);

        PlayerPrefs.SetInt("Area 2 Boss", 2);
        FindObjectOfType<AchievementManager>().CheckAchievements();
    }

    private void Zoom()
    {
        StartCoroutine(ZoomIntoCharacter());
    }

    private IEnumerator ZoomIntoCharacter()
    {
        FindObjectOfType<TouchControlCamera>().enabled = false;

        Vector3 savedPos = Camera.main.transform.position;

        // The camera heads for a point 10 units back on z from the brute, while size moves toward
        // 5 and time scale toward 0.2. Each moves by 10 * deltaTime per frame, about 0.17 at 60
        // fps. Since deltaTime shrinks with time scale, the approach slows as it goes. The
        // position is snapped once within 0.01, which ends the loop.
        while (Camera.main.transform.position != transform.position - new Vector3(0, 0, 10))
        {
            if (Vector3.Distance(Camera.main.transform.position, transform.position - new Vector3(0, 0, 10)) < 0.01f)
            {
                Camera.main.transform.position = transform.position - new Vector3(0, 0, 10);
            }

            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, transform.position - new Vector3(0, 0, 10), Time.deltaTime * 10);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 5, Time.deltaTime * 10);
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0.2f, Time.deltaTime * 10);
            Camera.main.transform.Rotate(new Vector3(0, 0, -0.03f));
            yield return null;
        }

        // WaitForSeconds counts scaled time, so with time scale near 0.2 this lasts about one real
        // second.
        yield return new WaitForSeconds(0.2f);

        // The camera returns to where it was before the zoom; as above, it is snapped once the size
        // is within 0.01 of 18, since the Lerp alone would stall just short of it.
        while (Camera.main.orthographicSize != 18)
        {
            if (Mathf.Abs(Camera.main.orthographicSize - 18) < 0.01f)
            {
                Camera.main.orthographicSize = 18;
                Camera.main.transform.position = savedPos;
                Camera.main.transform.rotation = Quaternion.identity;
                Time.timeScale = 1;
            }

            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, savedPos, Time.deltaTime * 20);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 18, Time.deltaTime * 20);
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, Quaternion.identity, Time.deltaTime * 20);
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, Time.deltaTime * 20);
            yield return null;
        }
    }
}
