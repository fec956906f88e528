using UnityEngine;

/// <summary>
/// This is a scene-wide holder of shared assets, looked up through FindObjectOfType.
/// </summary>
public class StuffHolder : MonoBehaviour {

    public Sprite goldStar;
    public Sprite levelGrey;
    public LayerMask layerMaskEnemy;
    public LayerMask layerMaskFriendly;
    public Sprite zoomIn;
    public Sprite zoomOut;

    public Sprite[] muzzleFlashes;
    public AudioClip duckQuack;
    public AudioClip thwakHit;

    public Material whiteMat;
}
