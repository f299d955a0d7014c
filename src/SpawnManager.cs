using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    private ObjectPooler zombiePooler;
    private GameManager gameManagerScript;

    private Vector3 spawnPos; // vector3 for zombie spawn position

    /// <summary>
    /// The first spawn comes at 2 seconds, then one every 2 seconds. Bounds of 24 match the
    /// player's play area.
    /// </summary>
    private float startSpawning = 2f, spawnEnnemyDelay = 2f, bounds = 24f; // floats

    // Start is called before the first frame update
    void Start()
    {
        zombiePooler = GameObject.Find("Zombie Pooler").GetComponent<ObjectPooler>(); // get game object script to assign to zombiePooler var
        gameManagerScript = GameObject.Find("Game Manager").GetComponent<GameManager>();

        InvokeRepeating("spawnEnnemy", startSpawning, spawnEnnemyDelay); // InvokeRepeating run the function spawnEnnemy after startSpawning, every spawnEnnemyDelay
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // spawns and sets ennemies as active after a random set of bounds and does this until game over
    private void spawnEnnemy()
    {
        // The repeating invoke keeps running after game over. This check alone stops spawning.
        if (!gameManagerScript.gameOver)
        {
            GameObject ennemy = zombiePooler.GetPooledObject(); // gets current object from the pool and stores it in ennemy
            if (ennemy == null) return; // no free zombie drawn from the pool
            ennemy.transform.position = generateRandomPos(); // makes the ennmey position = to random position
            ennemy.SetActive(true); // set the ennemy to true;
        }
    }

    // generates a random position in the vector3
    private Vector3 generateRandomPos() 
    {
        // y is 0 so zombies appear on the ground plane, somewhere in the 48 by 48 square.
        spawnPos = new Vector3(Random.Range(-bounds, bounds), 0, Random.Range(-bounds, bounds)); // random position in a vector3 spawnPos with x and z values range of randomizer by the bounds variable value then back again.

        return spawnPos;
    }
}
