/*
 * Lets the player pick a boat type by clicking buttons hit by a 3D raycast, greys the chosen one
 * and sets the GameManager's extra troop cost to match. SpawnBoat then creates the prefab for the
 * current choice, or a random one, and aims it at the given troop.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BoatSelectionController : MonoBehaviour
{
    public GameObject selected, pressed, normalBoat, cannonBoat, fastBoat;

    // Start is called before the first frame update
    void Start()
    {
        // The normal boat starts selected, so SpawnBoat has a name to switch on before any click.
        selected = GameObject.Find("Boat Normal Button");
        selected.GetComponent<Image>().color = Color.gray;
    }

    // Update is called once per frame
    void Update()
    {

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hitInfo))
        {
            // A click on an object whose name contains "Boat" clears the old choice and records
            // the hit as pressed. The next check runs in the same frame and sees pressed equal to
            // the hit, so one click both clears and selects.
            if (Input.GetMouseButtonDown(0) && hitInfo.collider.gameObject.name.Contains("Boat"))
            {
                if (selected)
                {
                    selected.GetComponent<Image>().color = Color.white;
                    selected = null;
                }
                pressed = hitInfo.collider.gameObject;
            }
            if (Input.GetMouseButtonDown(0) && pressed == hitInfo.collider.gameObject)
            {
                selected = hitInfo.collider.gameObject;
                selected.GetComponent<Image>().color = Color.gray;
                pressed = null;
                switch (selected.name)
                {
                    case "Boat Normal Button":
                        FindObjectOfType<GameManager>().additionalTroopCost = 0;
                        break;
                    case "Boat Cannon Button":
                        FindObjectOfType<GameManager>().additionalTroopCost = 50;
                        break;
                    case "Boat Fast Button":
                        FindObjectOfType<GameManager>().additionalTroopCost = 25;
                        break;
                }
            }
        }
    }

    public void SpawnBoat(TroopBehavior troop, bool randomBoat)
    {
        if (randomBoat)
        {
            // Integer Random.Range(1, 4) gives 1, 2 or 3, one value per boat.
            switch (Random.Range(1, 4))
            {
                case 1:
                    Instantiate(normalBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
                case 2:
                    Instantiate(cannonBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
                case 3:
                    Instantiate(fastBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
            }
        }
        else
        {

            // This relies on selected being set, and a name not listed here spawns nothing.
            switch (selected.name)
            {
                case "Boat Normal Button":
                    Instantiate(normalBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
                case "Boat Cannon Button":
                    Instantiate(cannonBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
                case "Boat Fast Button":
                    Instantiate(fastBoat).GetComponent<BoatBehavior>().target = troop;
                    break;
            }
        }
    }
}
