/*
 * Holds shared scene references set in the Inspector: UI and effect prefabs, sprites, layer masks,
 * audio clips and a material. Other scripts read them through FindObjectOfType, as
 * TouchControlCamera and UpgradeManager do.
 */
using UnityEngine;

public class StuffHolder : MonoBehaviour {

    public GameObject transition, cooldownBox, readyText, winBoard, loseBoard, warningBox, infoBox, pauseBoard, disconnectBoard,
        achievementBoard, sand, blood, splash, bux, smoke, smokeConstant, fireConstant, explosion, duckButton, unusableImg;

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
