/*
 * Spawns a randomly chosen shape prefab at Point every Delay seconds; ShapesPrefabs must be
 * non-empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Spawner : MonoBehaviour {
    public List<GameObject> ShapesPrefabs;
    public float Delay = 10;
    public Transform Point;

    /// <summary>
    /// Starting at -10 means, with the default Delay of 10, the first shape spawns once Time.time
    /// passes zero.
    /// </summary>
    float _lastSpawnTime = -10;

	void Update () {
	    if (Time.time - _lastSpawnTime > Delay)
        {
            _lastSpawnTime = Time.time;
            Instantiate(ShapesPrefabs[UnityEngine.Random.Range(0, ShapesPrefabs.Count)], Point.position, Quaternion.identity);
        }
	}
}
