using UnityEngine;

public class MoveToPlayer : MonoBehaviour
{
    private GameObject player;

    Vector3 lookDirection;

    private float ennemySpeed,  timeUpdateDirection = 0.1f, timeUpdateEnnemySpeed = 10f;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        // The int overload excludes the upper bound, so the speed is a whole number from 4 to 8.
        ennemySpeed = Random.Range(4, 9);
        // The direction is recomputed every 0.1 seconds. Between updates the zombie keeps moving
        // along the last direction.
        InvokeRepeating("UpdateDirection", timeUpdateDirection, timeUpdateDirection); // InvokeRepeating run the function UpdateDirection after timeUpdateDirection, every timeUpdateDirection
    }

    // Update is called once per frame
    void Update()
    {
        // lookDirection is zero until the first UpdateDirection call, so the zombie stands still
        // for that first 0.1 seconds.
        transform.position += lookDirection * Time.deltaTime * ennemySpeed; // currrent ennemy position becomes current ennemy position + lookDirection * Time.detaTime * ennemySpeed
    }

    private void UpdateDirection()
    {
        // Normalizing makes ennemySpeed alone set the pace. y is included, so a jumping player
        // draws zombies upward.
        lookDirection = (player.transform.position - transform.position).normalized; // normalized vector that the direction will be based of the ennemy position and player position
    }
}
