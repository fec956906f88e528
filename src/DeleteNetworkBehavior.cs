/*
 * Running in the editor as well, each frame removes one NetworkIdentity component whenever the
 * scene holds no NetworkManager.
 */
using UnityEngine;
using UnityEngine.Networking;

[ExecuteInEditMode]
public class DeleteNetworkBehavior : MonoBehaviour
{
    void Update()
    {
        if(FindObjectOfType<NetworkIdentity>() && !FindObjectOfType<NetworkManager>())
        {
            DestroyImmediate(FindObjectOfType<NetworkIdentity>());
        }
    }
}
