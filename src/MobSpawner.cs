/*
 * Spawns a random mob prefab at a random child spawn point whenever more than SpawnSpeed seconds
 * have passed since the last spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobSpawner : MonoBehaviour {
  public List<GameObject> Mobs;
  public List<GameObject> SpawnPoints;
  public float LastSpawn;
  public float SpawnSpeed = 3f;

  public void Start () {
    foreach (Transform t in this.transform) {
      // Child transforms are appended to whatever points the inspector list already holds.
      SpawnPoints.Add(t.gameObject);
    }

    LastSpawn = Time.time;
  }
	
  public void Update () {
    if (ShouldSpawn()) {
      Spawn();
    }
  }

  protected bool ShouldSpawn() {
    // SpawnSpeed is an interval, so larger values spawn less often.
    return LastSpawn + SpawnSpeed < Time.time;
  }

  protected void Spawn() {
    System.Random r = new System.Random();
    int mobIndex = r.Next(Mobs.Count);
    int spawnIndex = r.Next(SpawnPoints.Count);

    GameObject mob = (GameObject)Instantiate(Mobs[mobIndex]);
    mob.transform.position = SpawnPoints[spawnIndex].transform.position;

    LastSpawn = Time.time;
  }
}
