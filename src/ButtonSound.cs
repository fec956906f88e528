using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;


public class ButtonSound : EventTrigger
{
    private AudioSource aS;

    private bool squeak;

    void Start()
    {
        //make this work for all the buttons
        GetComponent<Button>().onClick.AddListener(delegate { OnPointerUp(); });
        // Buttons tagged "No Squeak" keep their own transition and skip the press animation and
        // squeak.
        if (gameObject.tag != "No Squeak")
        {
            GetComponent<Button>().transition = Selectable.Transition.Animation;
            gameObject.AddComponent<Animator>().runtimeAnimatorController = FindObjectOfType<SceneManager>().buttonClickAnim; //tell it we need an animator and to have one. 
            squeak = true;
        }
    }

    public override void OnPointerDown(PointerEventData data) //plays button sound again since on pointer up isnt the actual button click
    {
        // A gray image marks a disabled button, which stays silent.
        if (GetComponent<Image>().color == Color.gray)
        {
            return;
        }
        FindObjectOfType<SceneManager>().PlayClickSound(true, squeak);
    }

    void OnPointerUp()
    {
        if (GetComponent<Image>().color == Color.gray)
        {
            return;
        }
        FindObjectOfType<SceneManager>().PlayClickSound(false, squeak);
    }
}
