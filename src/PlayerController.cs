using UnityEngine;

/// <summary>
/// Tank-style controls: horizontal input turns the player and vertical input moves it along its own
/// forward axis.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private float playerSpeed, rotateSpeed, jumpForce; // serialized floats

    [SerializeField]
    private GameObject explosion; // serialized game object
       
    /// <summary>
    /// bound 24 matches the spawn range in SpawnManager.
    /// </summary>
    private float bound = 24f, horizontalInput, verticalInput; // floats
    private bool isOnGround = true; // bool

    private GameManager gameManagerScript; // script for game manager
    private CameraController cameraControllerScript; // script for camera controller

    private Rigidbody playerRb; // rigidbody component

    // Start is called before the first frame update
    void Start()
    {
        cameraControllerScript = GameObject.Find("Main Camera").GetComponent<CameraController>(); // access game object script for camera controller
        gameManagerScript = GameObject.Find("Game Manager").GetComponent<GameManager>(); // access game object script for game manager

        playerRb = GetComponent<Rigidbody>(); // get playerRb component
    }

    // Update is called once per frame
    void Update()
    {
        if(!gameManagerScript.gameOver) // if game over is equal to false
        {
            movePlayer(); // moves the player
            constrainPlayerPosition(); // checks the body constraints to position the player
        }
        
    }
    
    // checks for collisions
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Ground")) // if collider is tagged as "Ground"
        {
            // Touching ground is the only thing that re-enables jumping.
            isOnGround = true; // sets player isOnGround to true
        }
    }

    /// <summary>
    /// Pickups and zombies are triggers, so they are handled here rather than in OnCollisionEnter.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if(!gameManagerScript.gameOver) // if game over equal to false
        { 
            if (collider.CompareTag("Pow")) // if collider is tagged as Pow
            {
                gameManagerScript.UpdateLives(1); // update lives
                cameraControllerScript.playPowerupSound(); // play power up sound from the camera controller script
            }
            else if (collider.CompareTag("Gold")) // if collider is tagged as Gold
            {
                gameManagerScript.UpdateGolds(); // update golds
                cameraControllerScript.playGoldSound(); // play gold sound from the camera controller script
            }

            else if (collider.CompareTag("Zombie")) // if collider is tagged as Zombie
            {
                gameManagerScript.UpdateLives(-1); // update lives to remove one
                cameraControllerScript.playHitSound(); // play hit sound from camer controller script

                explosion.transform.position = collider.transform.position; // move explosion particle system to the position of the zombie
                explosion.GetComponent<ParticleSystem>().Play(); // plays the explosion particle system
            } 
            
            // Any trigger touched during play is deactivated, whatever its tag. This sends a
            // zombie or pickup back to its pool.
            collider.gameObject.SetActive(false); // sets the collider gameObject to false
        }
    }

    // function to move player
    private void movePlayer()
    {
        verticalInput = Input.GetAxis("Vertical"); // vertical input
        horizontalInput = Input.GetAxis("Horizontal"); // horizontal input

        if (Input.GetKey(KeyCode.Space) && isOnGround) // if space key is pressed and is on ground
        {
            // An impulse applies the whole jump at once. isOnGround blocks a repeat until Ground
            // is touched again.
            playerRb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse); // add a force of jumpForce to make player jump with float direction up
            isOnGround = false; // set isOnGround to false
        }

        if (horizontalInput != 0) // if horizontalInput is not equal to 0
        {
            // The rotation is scaled by deltaTime, so turning speed does not depend on frame rate.
            transform.Rotate(new Vector3(0, 1, 0) * rotateSpeed * horizontalInput * Time.deltaTime); // rotate player horizontally according to the Input direction
        }
        checkRun(); // call check run function
        transform.Translate(new Vector3(0,0,1) * Time.deltaTime * verticalInput * playerSpeed); // translate (move) player vertically with Input direction at a fast pace
    }

    // checks run
    private void checkRun()
    {
        // These fixed values overwrite the serialized playerSpeed after the first Shift press.
        if(Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)) // if key left or right shift is pressed
        {
            playerSpeed = 10f; // make playerSpeed = 10 (running speed)
        }

        if ((Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))) // if key left or right shift is released
        {
            playerSpeed = 6f; // make playerSpeed = 6 (walking speed)
        }
    }

    // function to hold constraints
    private void constrainPlayerPosition()
    {
        // The player is pushed back 0.5 per frame, and only on one axis per frame because of the
        // else-if chain.
        if (transform.position.x < -bound) // if position on x axis is less than negative boundries
        {
            transform.position += new Vector3(0.5f,0,0); // add 0.5f to x axis

        }else if (transform.position.z < -bound) // if position on z axis is less than negative boundries
        {
            transform.position += new Vector3(0, 0 , 0.5f); // add 0.5f to z axis

        }else if (transform.position.x > bound) // if position on x axis is greater than positive boundries
        {
            transform.position -= new Vector3(0.5f, 0, 0); // remove 0.5f to x axis

        } else if (transform.position.z > bound) // if position on z axis is greater than positive boundries
        {
            transform.position -= new Vector3(0, 0, 0.5f); // remove 0.5f to z axis
        }
    }
}
