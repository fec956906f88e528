using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // The Animator's "skip" trigger decides how the intro ends. GoToMenu is presumably an
            // animation event.
            GetComponent<Animator>().SetTrigger("skip");
        }
	}

    public void GoToMenu ()
    {
        // Time scale is restored here in case an earlier scene left the game paused or slowed.
        Time.timeScale = 1;   
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title Screen");
    }
}
