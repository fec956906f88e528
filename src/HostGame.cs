/*
 * Makes sure the network manager's matchmaker is running, then copies the room name from the child
 * input field's text every frame.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class HostGame : MonoBehaviour
{
    private string roomName;
    private NetworkManager nManager;

    void Start()
    {
        nManager = NetworkManager.singleton;

        if(nManager.matchMaker == null){
            nManager.StartMatchMaker();
        }
    }

    void Update()
    {
        roomName = GetComponentInChildren<InputField>().transform.Find("Text").GetComponent<Text>().text;
    }
}
