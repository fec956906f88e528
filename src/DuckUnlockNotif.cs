using UnityEngine;

public class DuckUnlockNotif : MonoBehaviour
{
    public bool unlock;
    public GameObject[] unlocks;

    // Update is called once per frame
    void Update()
    {
        if(unlock == true)
        {
            // The flag is written every frame while unlock is set, and its value stays 1.
            PlayerPrefs.SetInt("New Ducks", 1);
        }
    }
}
