/*
 * Shows a preview of the selected map until a MultiplayerPlayerController exists. It then asks
 * that player, once, to spawn the matching background. NextMap and PreviousMap keep the index in
 * the range 0–3.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class MultiMapHolder : MonoBehaviour
{
    public Sprite[] mapImages;
    int imageNum;
    public Image mapImage;
    public GameObject[] backgrounds;

    bool spawned;

    void Update()
    {
        if(!FindObjectOfType<MultiplayerPlayerController>()){
            mapImage.sprite = mapImages[imageNum];
        } else {
            // The spawned flag stops the spawn request from repeating on later frames.
            if(!spawned){
                spawned = true;
                FindObjectOfType<MultiplayerPlayerController>().CmdSpawnMap(backgrounds[imageNum]);
            }
        }
    }

    public void NextMap(){
        imageNum++;

        // Wraps forward, so 3 becomes 4 and then 0.
        imageNum = imageNum == 4 ? 0 : imageNum;
    }

    public void PreviousMap(){
        imageNum--;

        imageNum = imageNum == -1 ? 3 : imageNum;
    }
}
