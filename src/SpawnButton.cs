using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A duck's button in the pre-level selection, in the slots and in the upgrader.
/// </summary>
public class SpawnButton : MonoBehaviour
{
    public int troopNumber;
    public GameObject slot;
    [TextArea(3, 10)]
    public string description;

    Transform startParent;
    Vector3 startPosition;

    void Start()
    {
        startParent = transform.parent;
        startPosition = transform.localPosition;
        CheckIfBought();
    }

    void Update()
    {
        // A slot that was cleared sends the button back where it started.
        if (!slot && transform.parent != startParent)
        {
            transform.SetParent(startParent);
            transform.localPosition = startPosition;
        }

        GameManager gM = FindObjectOfType<GameManager>();
        if (slot && gM && gM.gameIsPlaying && !GameObject.FindGameObjectWithTag("Pause Board") && Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayhit;
            if (Physics.Raycast(ray, out rayhit) && rayhit.collider.gameObject == gameObject)
            {
                gM.SpawnTroop(troopNumber, slot.transform.position);
            }
        }
    }

    /// <summary>
    /// Only a bought duck, saved at level 1 to 5, shows and can be tapped.
    /// </summary>
    public void CheckIfBought()
    {
        int level = PlayerPrefs.GetInt("T" + troopNumber);
        bool bought = level >= 1 && level <= 5;
        GetComponent<Image>().enabled = bought;
        GetComponent<BoxCollider>().enabled = bought;
    }
}
