/*
 * A developer console toggled with the backquote key. A dropdown picks one of four commands, and
 * two input fields supply its integer arguments. RunCommand writes the arguments into PlayerPrefs,
 * then flashes a confirmation or syntax-error message for two seconds. The dropdown index chooses
 * both the PlayerPrefs key and the matching message in FlashText, so the two switches must stay in
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeveloperConsole : MonoBehaviour {
    public InputField var1;
    public InputField var2;
    public Text error;
    
    void Update () {
        if (Input.GetKeyDown("`"))
        {
            // Only the Canvas is toggled, so this component keeps running Update and can reopen
            // the console while it is hidden.
            GetComponent<Canvas>().enabled = !GetComponent<Canvas>().enabled;
        }
	}

	/// <summary>
	/// Empty fields give the syntax error. Non-empty text that int.Parse cannot read throws before
	/// SetInt runs, so nothing is saved and no message appears.
	/// </summary>
	public void RunCommand()
	{
        switch (GetComponentInChildren<Dropdown>().value)
        {
            case 0:
                if (var1.text != string.Empty)
                {
                    PlayerPrefs.SetInt("Money", int.Parse(var1.text));
                    StartCoroutine(FlashText(GetComponentInChildren<Dropdown>().value, var1.text, var2.text));
                }
                else
                {
                    StartCoroutine(FlashText("SYNTAX ERROR."));
                }
                break;
            case 1:
                if (var1.text != string.Empty && var2.text != string.Empty)
                {
                    // The key is "L" plus the parsed number. For example, var1 "3" and var2 "2"
                    // store 2 under "L3", and "03" maps to "L3" as well.
                    PlayerPrefs.SetInt("L" + int.Parse(var1.text), int.Parse(var2.text));
                    StartCoroutine(FlashText(GetComponentInChildren<Dropdown>().value, var1.text, var2.text));
                }
                else
                {
                    StartCoroutine(FlashText("SYNTAX ERROR."));
                }
                break;
            case 2:
                if (var1.text != string.Empty && var2.text != string.Empty)
                {
                    PlayerPrefs.SetInt("T" + int.Parse(var1.text), int.Parse(var2.text));
                    StartCoroutine(FlashText(GetComponentInChildren<Dropdown>().value, var1.text, var2.text));
                }
                else
                {
                    StartCoroutine(FlashText("SYNTAX ERROR."));
                }
                break;
            case 3:
                if (var1.text != string.Empty && var2.text != string.Empty)
                {
                    // Same level key as case 1 with an "S" suffix, e.g. "L3S".
                    PlayerPrefs.SetInt("L" + int.Parse(var1.text) + "S", int.Parse(var2.text));
                    StartCoroutine(FlashText(GetComponentInChildren<Dropdown>().value, var1.text, var2.text));
                }
                else
                {
                    StartCoroutine(FlashText("SYNTAX ERROR."));
                }
                break;
        }
    }

    IEnumerator FlashText(string text)
    {
        error.text = text;
        error.enabled = true;
        yield return new WaitForSeconds(2);
        error.enabled = false;
    }

    /// <summary>
    /// An index outside 0–3 leaves the previous text in place but still shows it.
    /// </summary>
    IEnumerator FlashText(int command, string var1, string var2)
    {
        switch (command)
        {
            case 0:
                error.text = "Money set to " + var1;
                break;
            case 1:
                error.text = "Level " + var1 + " set to " + var2 + " clears.";
                break;
            case 2:
                error.text = "Duck " + var1 + " set to level " + var2;
                break;
            case 3:
                error.text = "Level " + var1 + " stared.";
                break;
        }

        error.enabled = true;
        yield return new WaitForSeconds(2);
        error.enabled = false;
    }
}
