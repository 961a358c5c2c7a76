/*
 * Spawns a random prefab from the array as a child of this object once every spawnDelay seconds,
 * starting on the first frame.
 */
using UnityEngine;

public class SpawnerScript : MonoBehaviour
{
    public GameObject[] objects;
    public float spawnDelay;
    private float currTime = 0;
    void Update()
    {
        if (currTime < Time.time)
        {
            currTime = Time.time + spawnDelay;
            GameObject spawnObject = Instantiate(objects[Random.Range(0, objects.Length)], gameObject.transform);
            spawnObject.transform.parent = transform;
        }
    }
}
