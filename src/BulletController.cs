using UnityEngine;

public class BulletController : MonoBehaviour
{
    private GameManager gameManagerScript;
    private ObjectPooler bulletPooler;

    /// <summary>
    /// Both flags are refreshed every frame, so each one is true only on the frame its press
    /// happens.
    /// </summary>
    private bool shoot, shootSpace;

    // Start is called before the first frame update
    void Start()
    {
        gameManagerScript = GameObject.Find("Game Manager").GetComponent<GameManager>(); // gameObject for game manager
        bulletPooler = GameObject.Find("SpawnManager").GetComponent<ObjectPooler>(); // gameObject for bullet pooler
    }

    // Update is called once per frame
    void Update()
    {
        // GetMouseButtonDown fires once per press, so holding the button gives one bullet, not a
        // stream.
        shoot = Input.GetMouseButtonDown(0); // if left mouse button is clicked
        // Space is also the jump key in PlayerController, so one press can both jump and fire.
        shootSpace = Input.GetKeyDown(KeyCode.Space); // if space is clicked
        SpawnBullet(); // call the SpawnBullet function
    }

    private void SpawnBullet()
    {
        if (shoot || shootSpace) // if left mouse button is clicked or space is clicked
        {
            // No firing while the start or game-over menu is showing.
            if (!gameManagerScript.gameOver) // if game over equals false
            { 
                GameObject bullet = bulletPooler.GetPooledObject(); // store bullet pooled into a gameObject

                // The pool may return null when no inactive object was drawn. The tag check keeps
                // a pool holding other prefabs from firing them.
                if (bullet != null && bullet.CompareTag("Bullet")) // if bullet is not null and the bullet is tagged as... 
                {
                    Debug.Log("click!"); // log click
                    bullet.transform.position = transform.position; // make the bullets position = to the axies of this game object
                    bullet.transform.rotation = transform.rotation; // make the bullets rotation = to this game object
                    bullet.SetActive(true); // make bullet active
                }
            }
        }
    }
}
