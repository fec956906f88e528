/*
 * Waits 1.5 seconds, spawns three countdown texts one second apart, then sets gameIsPlaying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerGameManager : MonoBehaviour
{
    public bool gameIsPlaying;
    void Start()
    {
        StartCoroutine(BeginningSequence());
    }

    void Update()
    {
        
    }

    IEnumerator BeginningSequence(){
        yield return new WaitForSeconds(1.5f);
        // The loop runs with i equal to 1, 2 and 3, giving READY?, SET? and FIGHT!. The flag turns
        // true one second after FIGHT!, about 4.5 seconds after Start.
        for(int i = 1; i <= 3; i++){
            GameObject readyTxt = Instantiate(FindObjectOfType<StuffHolder>().readyText);

            if(i == 1){
                readyTxt.GetComponent<TextMesh>().text = "READY?";
            } else if(i == 2){
                readyTxt.GetComponent<TextMesh>().text = "SET?";
            } else {
                readyTxt.GetComponent<TextMesh>().text = "FIGHT!";
            }

            yield return new WaitForSeconds(1f);
        }

        gameIsPlaying = true;
    }
}
