using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's money, upgrade points and spawning in a networked match, on each player's base.
/// Only the local player's controller is enabled.
/// </summary>
public class MultiplayerPlayerController : NetworkBehaviour
{
    public float money;
    public float maxMoney = 100;
    public float speed = 1;
    public float moneyToUpgrade = 100;

    int upgrades = 1;
    TroopHolder.Troop[] troops;

    void Start()
    {
        troops = FindObjectOfType<TroopHolder>().troops;
    }

    void Update()
    {
        MultiplayerGameManager mGM = FindObjectOfType<MultiplayerGameManager>();
        if (!mGM || !mGM.gameIsPlaying || !Input.GetMouseButtonDown(0))
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayhit;
        if (Physics.Raycast(ray, out rayhit) && rayhit.collider.GetComponent<SpawnButton>() && rayhit.collider.GetComponent<SpawnButton>().slot)
        {
            // The price and cooldown are checked and paid here, on the player's own controller,
            // which holds its money; the command only spawns.
            TroopHolder.Troop t = troops[rayhit.collider.GetComponent<SpawnButton>().troopNumber - 1];
            if (t.spawnDelay > 0 || t.price > money)
                return;
            money -= t.price;
            t.spawnDelay = t.cooldown;
            CmdSpawnTroop(rayhit.collider.GetComponent<SpawnButton>().troopNumber);
        }
    }

    void FixedUpdate()
    {
        MultiplayerGameManager mGM = FindObjectOfType<MultiplayerGameManager>();
        if (!mGM || !mGM.gameIsPlaying)
        {
            return;
        }
        // Income and cooldowns run the way GameManager's do.
        if (Mathf.Floor(money) < maxMoney)
            money += 0.02f * Time.timeScale + 0.12f * speed;
        else
            money = maxMoney;
        foreach (TroopHolder.Troop t in troops)
            if (t.spawnDelay > 0)
                t.spawnDelay -= 0.02f;
    }

    public void UpgradePoints()
    {
        if (money >= moneyToUpgrade && upgrades < 5)
        {
            money -= moneyToUpgrade;
            speed *= 1.2f;
            moneyToUpgrade = Mathf.Round(moneyToUpgrade * 1.5f);
            maxMoney += 50;
            upgrades++;
        }
    }

    /// <summary>
    /// The multiplayer upgrades start at level 0: UM2 speeds income by 1.2 a level, UM3 adds 50
    /// to the cap a level and UM4 divides cooldowns by 1.1 x its level.
    /// </summary>
    public void SetUpgradedValues()
    {
        troops = FindObjectOfType<TroopHolder>().troops;
        for (int i = PlayerPrefs.GetInt("UM2"); i > 0; i--)
            speed *= 1.2f;
        maxMoney += PlayerPrefs.GetInt("UM3") * 50;
        if (PlayerPrefs.GetInt("UM4") > 0)
            foreach (TroopHolder.Troop t in troops)
                t.cooldown /= PlayerPrefs.GetInt("UM4") * 1.1f;
    }

    [Command]
    public void CmdSpawnTroop(int troopNumber)
    {
        TroopHolder.Troop t = troops[troopNumber - 1];
        Vector3 position = GameObject.Find(t.airTroop ? "Air Duck Pos" : "Ground Duck Pos").transform.position;
        // A remote player's duck stands mirrored on that player's side, facing the host.
        if (!isLocalPlayer)
            position.x = -position.x;
        GameObject troop = Instantiate(t.prefab, position, isLocalPlayer ? Quaternion.identity : Quaternion.Euler(0, 180, 0));
        NetworkServer.Spawn(troop);
        troop.SendMessage("SetLayerMulti");
    }

    /// <summary>
    /// The server's randomized sizes, attack and sorting go to that troop for every player.
    /// </summary>
    [Command]
    public void CmdSyncVariables(GameObject troop, float attackPointSize, float attack, int sortingOrder, float size)
    {
        troop.SendMessage("OnAttPointChange", attackPointSize);
        troop.GetComponent<TroopBehavior>().attack = attack;
        troop.GetComponentInChildren<SpriteRenderer>().sortingOrder = sortingOrder;
        troop.SendMessage("OnSizeChange", size);
    }

    [Command]
    public void CmdSpawnMap(GameObject background)
    {
        NetworkServer.Spawn(Instantiate(background));
    }

    public void DisconnectOrDestroyServer()
    {
        if (isServer)
            NetworkManager.singleton.StopHost();
        else
            NetworkManager.singleton.StopClient();
    }
}
