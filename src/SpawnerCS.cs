using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a fixed pool of enemies and every delay seconds activates one on a ring around the player.
/// </summary>
public class SpawnerCS : MonoBehaviour {

    public GameObject[] enemyType;
    public Transform player;
    public int maxCops = 15;
    [SerializeField]
    List<GameObject> mediumCops;

    public bool lookAtPlayer = true;

    float delay = 0.73f;

    void Start()
    {
        mediumCops = new List<GameObject>();
        for (int i = 0; i < maxCops; i++)
        {
            // Only the first enemy type is pooled; any other entries are not used here.
            GameObject gObject = Instantiate(enemyType[0]);
            gObject.SetActive(false);
            gObject.name = "ENEMY_" + i;
            mediumCops.Add(gObject);
        }

        // Create a temporal list for shuffling
        List<GameObject> tempMediumCops = mediumCops;
        int totalLength = tempMediumCops.Count;
        for (int i = 0; i < tempMediumCops.Count; i++)
        {
            // Save the current value to temp
            GameObject temp = tempMediumCops[i];

            // Get a random index
            int randomIndex = Random.Range(i, totalLength);

            // Assign a random value to the current index
            tempMediumCops[i] = tempMediumCops[randomIndex];

            // Assing the temp value to the wasted random one.
            tempMediumCops[randomIndex] = temp;
        }

        // Assign the temp one to the actual list.
        mediumCops = tempMediumCops;

        // Runs every 0.73 s from the start, but StartSpawning does nothing until the game has
        // started.
        InvokeRepeating("StartSpawning", delay, delay);
    }

    void StartSpawning()
    {
        if (GameManager.Instance.isGameOver() || !GameManager.Instance.isGameStarted())
            return;

        if (!player)
            player = GameObject.FindWithTag("Player").transform;

        // Get a position
        CircleSpawn();
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// Spawns somewhere within a circle.
    /// </summary>
    void CircleSpawn()
    {
        // SPAWN A COP
        Vector2 random2d = Random.insideUnitCircle.normalized * 110;
        Vector3 spawnPos = player.position + new Vector3(random2d.x, 0, random2d.y);

        Vector3 targetDir = player.position - spawnPos;

        GameObject cop = GetPooledObject();

        // When all maxCops enemies are active, this tick spawns nothing.
        if (cop == null)
            return;

        cop.transform.position = spawnPos;

        if(lookAtPlayer)
            cop.transform.rotation = Quaternion.LookRotation(targetDir, transform.up);

        cop.SetActive(true);
    }

    //--------------------------------------------------------------------------------------------
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < mediumCops.Count; i++)
        {
            if (!mediumCops[i].activeInHierarchy)
            {
                // Check if the object has a rigidbody
                if (mediumCops[i].GetComponent<Rigidbody>())
                {
                    // Reset the rigidbody to remove the rotation
                    Rigidbody body = mediumCops[i].GetComponent<Rigidbody>();
                    // Switching isKinematic on and off clears leftover velocity from the enemy's
                    // last life.
                    body.isKinematic = true;
                    body.isKinematic = false;
                }
                return mediumCops[i];
            }
        }
        return null;
    }
}
