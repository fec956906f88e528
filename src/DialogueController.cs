using UnityEngine;

/// <summary>
/// A level's opening dialogue; the duck selection stays hidden while one is in the scene.
/// </summary>
public class DialogueController : MonoBehaviour
{
}
