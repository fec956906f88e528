using UnityEngine;

/// <summary>
/// The screen transition that SceneManager.GetLevelReady spawns: it covers the screen for a moment
/// and then has the SceneManager load the scene it was given.
/// </summary>
public class TransitionController : MonoBehaviour
{
    public float coverTime = 0.5f;

    void Update()
    {
        // Unscaled, so a paused game still moves on.
        coverTime -= Time.unscaledDeltaTime;
        if (coverTime <= 0)
        {
            enabled = false;
            FindObjectOfType<SceneManager>().GoToNextScene();
        }
    }
}
