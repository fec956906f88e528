/*
 * Shows the name, description and sprite of the duck chosen in the DuckSelectionController,
 * starting with empty text and no picture until something is selected.
 */
using UnityEngine.UI;
using UnityEngine;

public partial class DescriptionBoard : MonoBehaviour
{
    public Text nameBox;
    public Text descriptionBox;
    public SpriteRenderer picture;
    public GameObject selectedButton;

    private DuckSelectionController tM;

    void Start()
    {
        nameBox.text = string.Empty;
        descriptionBox.text = string.Empty;
        picture.sprite = null;
        tM = FindObjectOfType<DuckSelectionController>();
    }

    private void Update()
    {
        // The last selection is kept when the controller's selection is cleared, as page changes
        // do, so the board keeps showing it.
        if (tM.selected)
        {
            selectedButton = tM.selected;
        }
        if (selectedButton)
        {
            SpawnButton spB = selectedButton.GetComponent<SpawnButton>();
            picture.sprite = spB.GetComponent<SpriteRenderer>().sprite;
            nameBox.text = spB.name;
            descriptionBox.text = spB.description;
        }
    }
}
