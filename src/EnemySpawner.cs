/*
 * Spawns enemy troops on independent random timers, plus a boss once. Each frame while the game is
 * playing at normal time scale, Update advances a clock and derives a speed multiplier from it.
 * CheckCooldown then counts every troop's spawnDelay down by scaled time, and Update hands any
 * troop whose delay has run out to SpawnTroop. SpawnTroop rearms the timer, then creates the
 * prefab only if fewer than maxAllowed live copies exist and the spawn point's owner is still
 * alive.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Each access searches the scene again.
    /// </summary>
    GameManager gM
    {
        get { return FindObjectOfType<GameManager>(); }
    }
    public float speedExtremes = 0.5f;
    List<Troop> troopsBeingSpawned = new List<Troop>();
    public Troop[] troops;
    public Troop boss;
    public int baseHealthForBoss;
    bool bossSpawned;
    bool spawning;
    public bool dontChangeSpeed;
    public float speedMultiplier;
    public float timeSinceGameStart;

    private void Start()
    {
        foreach(Troop troop in troops)
        {
            // Only entries with no delay set in the inspector get a random first delay; integer
            // Random.Range excludes the maximum, so min 2 and max 5 give 2, 3 or 4 seconds.
            if(troop.spawnDelay == 0)
            {
                troop.spawnDelay = Random.Range(troop.resTimeMin, troop.resTimeMax);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pausing or fast-forwarding freezes the clock and all spawn timers.
        if (!gM.gameIsPlaying || Time.timeScale != 1)
        {
            return;
        }

        timeSinceGameStart += Time.deltaTime;

        if (!dontChangeSpeed)
        {
            // Swings between 1 - speedExtremes and 1 + speedExtremes about every 31.4 seconds:
            // with 0.5 it starts at 0.5 and peaks at 1.5 near 15.7 seconds.
            speedMultiplier = -Mathf.Cos(0.2f * timeSinceGameStart) * speedExtremes + 1;
        }
        else
        {
            speedMultiplier = 1;
        }

        CheckCooldown();

        foreach (Troop troop in troops)
        {
            if(troop.spawnDelay <= 0)
            {
                SpawnTroop(troop);
            }
        }

        // bossSpawned makes this fire once, when enemy base health first falls to
        // baseHealthForBoss or below.
        if (!bossSpawned && boss.prefab && GameObject.FindGameObjectWithTag("Enemy Base").GetComponent<TroopBehavior>().health <= baseHealthForBoss)
        {
            bossSpawned = true;
            SpawnTroop(boss);
        }
    }

    private void SpawnTroop(Troop t)
    {
        int currentTroopNum = 0;

        // The timer is rearmed before the cap check, so a troop held back by maxAllowed waits a
        // full new delay.
        t.spawnDelay = Random.Range(t.resTimeMin, t.resTimeMax);
        foreach (var troop in FindObjectsOfType<TroopBehavior>())
        {
            if(troop.troopNum == t.prefab.GetComponentInChildren<TroopBehavior>().troopNum)
            {
                currentTroopNum++;
            }
        }

        if(currentTroopNum >= t.maxAllowed)
        {
            return;
        }

        // A spawn point with no parent always spawns; one attached to a troop spawns only while
        // that troop has health.
        if(t.spawnPoint.root == t.spawnPoint || t.spawnPoint.root.GetComponent<TroopBehavior>().health > 0)
        {
            GameObject troop = Instantiate(t.prefab, t.spawnPoint.position, t.spawnPoint.rotation);
            if(!t.prefab.transform.Find("Air Coll") && FindObjectOfType<BoatSelectionController>())
            {
                FindObjectOfType<BoatSelectionController>().SpawnBoat(troop.GetComponent<TroopBehavior>(), true);
            }
        }
    }

    private void CheckCooldown()
    {
        foreach(Troop troop in troops)
        {
            if(troop.spawnDelay > 0)
            {
                troop.spawnDelay -= Time.deltaTime * speedMultiplier;
            }
        }
    }

    [System.Serializable]
    public partial class Troop
    {
        public GameObject prefab;
        public Transform spawnPoint;
        public int resTimeMax;
        public int resTimeMin;
        public float spawnDelay;
        public int maxAllowed = 3;
    }
}
