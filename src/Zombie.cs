using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When hit by a bullet, it plays the explosion, may drop a pickup, and returns both objects to
/// their pools.
/// </summary>
public class Zombie : MonoBehaviour
{
    [SerializeField]
    private AudioClip hurtClip;

    private ParticleSystem explosion;
    private ObjectPooler dropPooler;
    private GameObject selectedPowerup;
    private GameManager gameManager;
    private CameraController cameraControllerScript;
    // Start is called before the first frame update
    void Start()
    {
        // All zombies share this one particle system, which is moved to each hit.
        explosion = GameObject.Find("Particle Explosion").GetComponent<ParticleSystem>(); // explosion: particle system
        dropPooler = GameObject.Find("Drop Pooler").GetComponent<ObjectPooler>();
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        cameraControllerScript = GameObject.Find("Main Camera").GetComponent<CameraController>();
    }

    // check for collisions --- 
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Bullet")) // check if the collider is tagged as "Bullet"
        {
            explosion.gameObject.transform.position = transform.position; // particle system gameObjext position is explosion position
            explosion.Play(); // play explosion

            // The drop is spawned while the zombie is still active, before it is deactivated
            // below.
            spawnPowerups();

            gameObject.SetActive(false); // set this gameObject game object to false
            collider.gameObject.SetActive(false); // set the collider gameObject to false

            gameManager.UpdateScore(1);

            cameraControllerScript.playHitSound();
        }
    }

    // spawn powerups in drop pooler game object
    private void spawnPowerups()
    {
        // The int Range gives 0, 1 or 2, so the drop chance is 1 in 3.
        if(Random.Range(0, 3) == 1) // chance to spawn when player gets a Random range of 1
        {
            selectedPowerup = dropPooler.GetPooledObject(); // select a pooled object from the drop pooler pool
            // An empty drop pool means no drop, not an error.
            if (selectedPowerup == null) return; // no powerup available in the pool
            selectedPowerup.transform.position = transform.position; // make the powerup position = to zombie position
            selectedPowerup.SetActive(true); // active the powerup

            StartCoroutine("powerupTime"); // start coroutine named powerupTime
        }
    }

    // deactivate the powerup after 5 seconds
    private IEnumerator powerupTime()
    {
        yield return new WaitForSeconds(5f); // wait for 5 seconds

        selectedPowerup.SetActive(false); // deactivate the powerup
    }
}
