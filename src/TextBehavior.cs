using UnityEngine;

/// <summary>
/// Floating text on the readyText prefab.
/// </summary>
public class TextBehavior : MonoBehaviour
{
    public void SetupText(string text, int size)
    {
        GetComponent<TextMesh>().text = text;
        GetComponent<TextMesh>().fontSize = size;
    }
}
