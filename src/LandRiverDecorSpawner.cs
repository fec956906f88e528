/*
 * Spawns a random land decor preset once a second while spawn is true, never picking the same
 * index twice in a row, and moves every spawned preset right at 8 units per second until it
 * reaches x = 65, where it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class LandRiverDecorSpawner : MonoBehaviour
{
    public bool spawn;
    public GameObject[] landDecorPresets;
    public Vector3 spawnPoint;

    float spawnDelay;
    /// <summary>
    /// Starts at 0, so the first spawn never picks index 0.
    /// </summary>
    int lastPreset;
    List<GameObject> presets = new List<GameObject>();


    void Start () {
		
	}
	
	void Update () {
        spawnDelay -= Time.deltaTime;
        if (spawn && spawnDelay <= 0)
        {
            spawnDelay = 1;
            int rPreset = Random.Range(0, landDecorPresets.Length);
            while (rPreset == lastPreset)            
                rPreset = Random.Range(0, landDecorPresets.Length);            
            presets.Add(Instantiate(landDecorPresets[rPreset], spawnPoint, Quaternion.identity));
            lastPreset = rPreset;
        }

        foreach(GameObject g in presets)
        {
            g.transform.Translate(Vector3.right * Time.deltaTime * 8);
            if(g.transform.position.x >= 65)
            {
                Destroy(g);
                presets.Remove(g);
                // Only one object is removed per frame, because a List can't be changed while
                // foreach is walking it, so the loop must stop here.
                break;
            }
        }

	}
}
