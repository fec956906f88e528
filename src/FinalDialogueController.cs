/*
 * Types out a scripted sequence of dialogue entries one character at a time, showing one of two
 * portrait images. textNum starts at -1, so Update types nothing until NextText moves to the first
 * entry; NextText sets up each entry, and Update then appends characters through AddCharacter at
 * that entry's delay. Once textNum passes the last entry, Update restores normal time and disables
 * the component. Time scale doubles as the typing speed control, since the per-character countdown
 * uses scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class FinalDialogueController : MonoBehaviour
{
    public Text textbox;
    public Image ducks, Harry;
    public Sprite HarryRevealed;
    public GameObject mech;
    public Dialogue[] dialogues;
    int textNum = -1, characterNum;
    public AudioClip audioClip;
    float characterDelay;

    // Start is called before the first frame update
    void Start()
    {
        ducks.enabled = false;
        Harry.enabled = false;
        textbox.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        if(textNum > dialogues.Length - 1)
        {
            Time.timeScale = 1;
            GetComponent<FinalDialogueController>().enabled = false;
            return;
        }

        if (Input.GetKey(KeyCode.Space))
        {
            // Holding Space runs the game 60 times faster, which also speeds typing; releasing it
            // restores normal speed.
            Time.timeScale = 60;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            Time.timeScale = 1;
        }

        if (textNum < 0)
        {
            return;
        }

        characterDelay -= Time.deltaTime;
        if(characterDelay <= 0 && characterNum < dialogues[textNum].text.Length)
        {
            if (dialogues[textNum].text[characterNum] == '.' || dialogues[textNum].text[characterNum] == ',' || 
            dialogues[textNum].text[characterNum] == '?' || dialogues[textNum].text[characterNum] == '!')
            {
                // Punctuation adds a 0.2 second pause after it is typed: with the default 0.04
                // delay, the next character waits 0.24 seconds.
                characterDelay = dialogues[textNum].delay + 0.2f;
            }
            else
            {
                characterDelay = dialogues[textNum].delay;
            }
            AddCharacter();
        }

    }

    void Reset()
    {
        ducks.enabled = false;
        Harry.enabled = false;
        textbox.text = string.Empty;
        textNum = -1;
    }

    void NextText()
    {
        textNum++;
        if(textNum > dialogues.Length - 1)
        {
            return;
        }
        if (dialogues[textNum].newLine)
        {
            textbox.text = string.Empty;
        }
        else
        {
            // An entry without newLine continues the current text after a space.
            textbox.text += " ";
        }
        if(dialogues[textNum].ducks == true)
        {
            ducks.enabled = true;
            Harry.enabled = false;
        }
        else
        {
            ducks.enabled = false;
            Harry.enabled = true;
        }
        characterNum = 0;
        textbox.fontSize = dialogues[textNum].fontSize;
        if (dialogues[textNum].reveal == true)
        {
            Harry.sprite = HarryRevealed;
            Harry.SetNativeSize();
            // The revealed sprite is shown at one fifth of its native pixel size.
            Harry.GetComponent<RectTransform>().sizeDelta /= 5;
            Harry.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.4732f);
        }
    }

    void AddCharacter()
    {
        textbox.text += dialogues[textNum].text[characterNum];
        characterNum++;
    }

    void PlaySound(AudioClip sound)
    {
        // Each call adds another AudioSource to this object, removed once its sound has played.
        AudioSource AS = gameObject.AddComponent<AudioSource>();
        AS.playOnAwake = false;
        AS.clip = sound;
        AS.pitch += Random.Range(-0.05f, 0.05f);
        AS.Play();
        // Higher pitch plays faster, so the clip lasts length / pitch: a 1 second clip at pitch
        // 1.05 ends after about 0.95 seconds.
        Destroy(AS, sound.length / AS.pitch);
    }

    void SpawnMechs()
    {
        Instantiate(mech, new Vector3(0, -5, 0), mech.transform.rotation);
    }

    public void FastForward()
    {
        // Stays in effect until Space is released or the dialogue ends.
        Time.timeScale = 100;
    }

    [System.Serializable]
    public class Dialogue
    {
        public bool reveal, ducks;
        [TextArea(3, 10)]
        public string text;
        public bool newLine = true;
        public int fontSize = 30;
        public float delay = 0.04f;

    }
}
