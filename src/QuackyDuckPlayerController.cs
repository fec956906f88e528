/*
 * The bird waits until the first click, and each click below y 5 launches it upward and turns on
 * spawning. Passing movers adds points. The first collision kills the bird, freezes movers and
 * disables their colliders, then shows the game-over board and updates the saved high score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class QuackyDuckPlayerController : MonoBehaviour
{
    Rigidbody2D r;

    public int jumpHeight;

    public bool isDead;
    public GameObject gameOverBoard;

    List<QuackyDuckMoveLeft> pastPipes = new List<QuackyDuckMoveLeft>();

    void Start()
    {
        r = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Once dead, scoring, input and the animator update all stop.
        if(isDead){
            return;
        }

        foreach(QuackyDuckMoveLeft q in FindObjectsOfType<QuackyDuckMoveLeft>()){
            // A mover scores once, when the player's x passes it, and only if it has no
            // BoxCollider2D on its own object. pastPipes stops the same mover from scoring again.
            if(transform.position.x > q.transform.position.x && !pastPipes.Contains(q) && !q.GetComponent<BoxCollider2D>()){
                pastPipes.Add(q);

                FindObjectOfType<QuackyDuckManager>().points++;
            }
        }
        
        if(Input.GetMouseButtonDown(0)){
            // Clicks at y 5 or higher are ignored, which caps the height.
            if(transform.position.y < 5){
                StartCoroutine(Jump());
            }
        }
        GetComponent<Animator>().SetFloat("yVelocity", r.velocity.y);
    }

    IEnumerator Jump(){
        GetComponent<Animator>().SetBool("start", true);
        FindObjectOfType<QuackyDuckManager>().isSpawning = true;

        // The body becomes dynamic on the first jump, so gravity only acts from then on.
        r.isKinematic = false;
        r.velocity = new Vector2(0, jumpHeight);

        GameObject.Find("Wing").GetComponent<Animator>().SetBool("jump", true);
        // The wing's jump flag stays true for 0.1 seconds.
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("Wing").GetComponent<Animator>().SetBool("jump", false);
    }

    void OnCollisionEnter2D(){
        // The isDead check means any later collisions during the fall do not restart the death
        // sequence.
        if(!isDead){
            DieSequence();
        }
    }

    void DieSequence(){
        isDead = true;
        FindObjectOfType<QuackyDuckManager>().isSpawning = false;
        FindObjectOfType<CameraShake>().shake = 0.3f;
        StartCoroutine(FindObjectOfType<CameraShake>().Shake());

        r.AddTorque(Random.Range(20, 50));
        r.velocity = new Vector2(-4f, 5f);

        QuackyDuckMoveLeft[] mFl = FindObjectsOfType<QuackyDuckMoveLeft>();
        foreach(QuackyDuckMoveLeft m in mFl){
            m.speed = 0f;
            // Speed zero freezes every mover. Disabling their child box colliders lets the falling
            // bird pass through them.
            foreach(BoxCollider2D b in m.GetComponentsInChildren<BoxCollider2D>()){
                b.enabled = false;
            }
        }

        StartCoroutine(OpenGameOver());
    }

    IEnumerator OpenGameOver(){
        yield return new WaitForSeconds(0.8f);

        Instantiate(gameOverBoard);

        FindObjectOfType<SceneManager>().ButtonSounds();

        // GetInt returns 0 when no score is saved yet, so the first positive score becomes the
        // record.
        if(FindObjectOfType<QuackyDuckManager>().points > PlayerPrefs.GetInt("Quacky Duck")){
            GameObject.Find("Highscore Text").GetComponent<Text>().text = "NEW HIGH SCORE!";
            
            PlayerPrefs.SetInt("Quacky Duck", FindObjectOfType<QuackyDuckManager>().points);
        } else {
            // The extra 0.8 second wait happens only when no new record was set.
            yield return new WaitForSeconds(0.8f);
            GameObject.Find("Highscore Text").GetComponent<Text>().text = "HIGH SCORE: " + PlayerPrefs.GetInt("Quacky Duck").ToString();
        }
        
        FindObjectOfType<AchievementManager>().CheckAchievements();
    }
}
