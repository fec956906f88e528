using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sits on each player's base: only the local player's controller runs, the local base is on the
/// player's side and the other one on the enemy side. The match starts once every player is ready.
/// </summary>
public class SetupLocalPlayer : NetworkBehaviour
{
    [SyncVar]
    public bool ready;

    void Start()
    {
        GetComponent<MultiplayerPlayerController>().enabled = isLocalPlayer;
        gameObject.layer = isLocalPlayer ? 8 : 9;
    }

    void Update()
    {
        SetupLocalPlayer[] players = FindObjectsOfType<SetupLocalPlayer>();
        if (players.Length < 2)
        {
            return;
        }
        foreach (SetupLocalPlayer p in players)
        {
            if (!p.ready)
            {
                return;
            }
        }
        MultiplayerGameManager mGM = FindObjectOfType<MultiplayerGameManager>();
        if (mGM && !mGM.enabled)
        {
            mGM.enabled = true;
        }
    }
}
