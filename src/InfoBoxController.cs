/*
 * Shows a preview of one troop in the shop info panel. Start reads the troop at the 1-based
 * troopNumber from TroopHolder, fills in its name and description, and instantiates its prefab as
 * a frozen preview under this object. Update then flips the preview's attack animation every 3
 * seconds and keeps its particles drawn in front.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// setup the info box for the preview panel in the shop
/// </summary>
public partial class InfoBoxController : MonoBehaviour
{
    [Tooltip("choose number of duck from list")]
    public int troopNumber;
    public Text nameText;
    public Transform duckPreviewPos;
    public Text descriptionText;
    public Text damageText;
    public GameObject duckPreview;

    private bool isAttacking;
    private float animSwitchDelay = 3;

    void Start()
    {
        TroopHolder.Troop t = FindObjectOfType<TroopHolder>().troops[troopNumber - 1];

        nameText.text = t.prefab.name;

        duckPreview = Instantiate(t.prefab);
        SetUpPreviewDuck();

        descriptionText.text = t.description;
    }

    private void Update()
    {
        // The delay counts down by frame time and resets to 3 after each flip, so every Animator
        // in the preview toggles its "attack" bool about every 3 seconds.
        animSwitchDelay -= Time.deltaTime;
        if(animSwitchDelay <= 0)
        {
            foreach (Animator anim in duckPreview.GetComponentsInChildren<Animator>())
            {
                anim.SetBool("attack", !anim.GetBool("attack"));
            }

            animSwitchDelay = 3;
        }

        // Each frame, the first ParticleSystem found in the preview has its renderer put on the
        // Default layer at order 10.
        if (duckPreview.GetComponentInChildren<ParticleSystem>())
        {
            duckPreview.GetComponentInChildren<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
            duckPreview.GetComponentInChildren<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 10;
        }
    }

    private void SetUpPreviewDuck()
    {
        // Troop scripts are disabled and their bodies made kinematic, so the preview neither acts
        // nor falls. Each TroopBehavior is expected to carry a Rigidbody2D.
        foreach (TroopBehavior tb in duckPreview.GetComponentsInChildren<TroopBehavior>())
        {
            tb.enabled = false;
            tb.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        duckPreview.transform.SetParent(transform, true);
        duckPreview.transform.localPosition = duckPreviewPos.localPosition;
        duckPreview.transform.localScale = new Vector2(70, 70);

        if (duckPreview.GetComponent<NinjaDuckBehavior>())
        {
            duckPreview.GetComponent<NinjaDuckBehavior>().enabled = false;
        }

        // If the first sprite renderer's first child also has a SpriteRenderer, that child is
        // drawn one order higher so it stays on top.
        if(duckPreview.GetComponentInChildren<SpriteRenderer>().transform.childCount > 0 && duckPreview.GetComponentInChildren<SpriteRenderer>().transform.GetChild(0).GetComponent<SpriteRenderer>())
        {
            SpriteRenderer sr = duckPreview.GetComponentInChildren<SpriteRenderer>().transform.GetChild(0).GetComponent<SpriteRenderer>();
            sr.sortingOrder++;
        }
    }
}
