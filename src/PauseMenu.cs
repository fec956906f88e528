using UnityEngine;

public class PauseMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Game time freezes as soon as the pause screen appears.
        Time.timeScale = 0;
	}
	
	// Update is called once per frame
	void Update () {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); // create a ray that shoots through the mouse and into the scene

        RaycastHit[] rayhits = Physics.RaycastAll(ray);
        foreach (RaycastHit rayhit in rayhits)
        {
            if(rayhit.collider.transform.root.gameObject.name.Contains("Pause"))
            {
                break;
            }

            
        }
    }
    /// <summary>
    /// Resume restores time and the GameManager's music volume before the pause object removes
    /// itself.
    /// </summary>
    public void Resume()
    {
        Time.timeScale = 1;
        FindObjectOfType<GameManager>().GetComponent<AudioSource>().volume = 1;
        Destroy(gameObject);
    }
}
