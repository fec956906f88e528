/*
 * Spawns an occasional background object at a random spawn point of a random entry. The first
 * spawn comes after 20 to 40 seconds and each later one after 40 to 70.
 */
using UnityEngine;

public partial class BackgroundSpawner : MonoBehaviour
{
    [System.Serializable]
    public partial class Spawnables
    {
        public Transform spawnable;
        public float destroyTime;
        public Vector3[] spawnPoints;
    }
    public float timeToSpawn;
    public Spawnables[] spawnables;
    // Start is called before the first frame update
    void Start()
    {
        timeToSpawn = Random.Range(20f, 40f);
    }

    // Update is called once per frame
    void Update()
    {
        if (timeToSpawn > 0)
        {
            timeToSpawn -= Time.deltaTime;
        }
        else
        {
            Spawnables s = spawnables[Random.Range(0, spawnables.Length)];
            Transform t = Instantiate(s.spawnable, s.spawnPoints[Random.Range(0, s.spawnPoints.Length)],
                Quaternion.Euler(0, Random.Range(0, 2) == 1 ? 0 : 180, 0));
            timeToSpawn = Random.Range(40f, 70f);

            // The object is destroyed 0.1 seconds before the length of its animator's current
            // state, read on the spawn frame.
            Destroy(t.gameObject, t.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length - 0.1f);
        }
    }
}
