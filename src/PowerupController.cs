using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupController : MonoBehaviour
{
    // OnEnable is called each time the powerup is activated
    void OnEnable()
    {
        StartCoroutine("spawnTime");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Gold pickups last 10 seconds and Pow pickups 5. Any other tag goes back at once.
    /// </summary>
    private IEnumerator spawnTime()
    {
        if (gameObject.CompareTag("Gold")) // if the object is tagged as "Gold"
        { 
            yield return new WaitForSeconds(10); // wait 10 seconds
        }
        else if (gameObject.CompareTag("Pow")) // if the object is tagged as "Pow"
        {
            yield return new WaitForSeconds(5); // wait 5 seconds
        }

        gameObject.SetActive(false); // send powerup back to its pool
    }
}
