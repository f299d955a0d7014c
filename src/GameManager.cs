using UnityEngine;
using TMPro; // allow us to access the TMPro library for Text Mesh Pro

/// <summary>
/// Holds score, gold, lives and time, and the gameOver flag that spawning, shooting and movement
/// all check.
/// </summary>
public class GameManager : MonoBehaviour
{
    // script for camera controller
    private CameraController cameraControllerScript;

    // array for zombies
    private GameObject[] zombies;

    // texts
    private TextMeshProUGUI scoreText, goldText, livesText, textTime;
    // UI menues
    [SerializeField]
    private GameObject gameOverUI, startGameUI, inGameUI;

    [SerializeField]
    private AudioClip startGameSound;

    // ints
    private int score, golds, lives = 3, time;

    public bool gameOver;

    // Start is called before the first frame update 
    void Start()
    {
        // The game starts in the over state, so nothing spawns, fires or counts until startGame
        // runs.
        gameOver = true; // the game is over waiting for player to press start game
        cameraControllerScript = GameObject.Find("Main Camera").GetComponent<CameraController>(); // get game object script of camera controller

        // The timer ticks every second for the whole session. UpdateTime ignores ticks while
        // gameOver is true.
        InvokeRepeating("UpdateTime", 1f, 1f); // calls the UpdateTime function after 1 second repeatedly after 1 second
    }

    public void startGame()
    {
        startGameUI.SetActive(false); // set start game menu to false
        inGameUI.SetActive(true); // set in game menu to true
        // GameObject.Find only returns active objects, so the texts are looked up after inGameUI
        // is switched on.
        addInGameUI(); // add the texts from the ui canvas

        score = 0; // set score to 0
        golds = 0; // set golds to 0
        time = 0; // set time to 0
        // Adding zero changes nothing and only refreshes the lives text.
        UpdateLives(0); // set UpdateLives function to 0
        UpdateScore(0); // set Updatescore function to 0
        goldText.text = "Golds: " + golds; // make the goldText reflect the gold

        // gameOver is cleared last, so the texts are assigned before any spawning or scoring can
        // use them.
        gameOver = false; // set game over boolean to false

        cameraControllerScript.playStartGameSound(); // plays the start game sound
    }
    // function to add the texts from the ui canvas then assigns it to the right variables
    private void addInGameUI() 
    {
        scoreText = GameObject.Find("Score Text").GetComponent<TextMeshProUGUI>(); // assigns the TextMeshProUGUI element from the game object to the variable
        goldText = GameObject.Find("Gold Text").GetComponent<TextMeshProUGUI>(); // assigns the TextMeshProUGUI element from the game object to the variable
        textTime = GameObject.Find("Text Time").GetComponent<TextMeshProUGUI>(); // assigns the TextMeshProUGUI element from the game object to the variable
        livesText = GameObject.Find("Text Lives").GetComponent<TextMeshProUGUI>(); // assigns the TextMeshProUGUI element from the game object to the variable
    }

    // function to restart the game
    public void restartGame()
    {
        gameOverUI.SetActive(false); // set game over to false
        startGameUI.SetActive(true); // set start game to true
        // The lives value is reset here but shown only on the next startGame.
        lives = 3; // set lives to 3

        cameraControllerScript.playUISound(); // plays the UI sound
    }

    public void endGame()
    {
        gameOver = true; // set the game over boolean to true
        gameOverUI.SetActive(true); // set the game over ui canvas to true

        cameraControllerScript.playGameOverSound(); // play game over sound

        // FindGameObjectsWithTag returns active objects only, so inactive pooled zombies are left
        // as they are.
        zombies = GameObject.FindGameObjectsWithTag("Zombie"); // access the zombie gameObject and store it into a variable as an array
        DestroyZombies(); // call the DestroyZombies function
    }

    // function to send remaining zombies back to their pool
    public void DestroyZombies()
    {
        foreach(var zombie in zombies) // foreach through the zombies gameObject as an array
        {
            zombie.SetActive(false); // send zombies back to their pool
        }
    }

    // logic for add score
    public void UpdateScore(int add)
    {
        score += add; // add score
        scoreText.text = "Kills: " + score; // make the scoreText reflect the score
    }
    // logic for updating golds
    public void UpdateGolds()
    {
        golds++; // increment golds
        goldText.text = "Golds: " + golds; // make the goldText reflect the gold
    }
    // logic for updating the lives
    public void UpdateLives(int add)
    {
        // A loss applies only while lives are above 0. A gain applies only while lives are 1 or 2,
        // so 3 is the cap. For example, 3 plus a pickup stays 3 and shows "(max)".
        if (add < 0 && lives > 0) // if add is below 0 and lives is greater than 0
        {
            lives += add; // decrement lives
        
        } else if (lives < 3 && lives > 0 && add >= 0) // of lives is less than 3 and lives is greater than 0 and add is greater than or equal to 0
        {
            lives += add; // increment lives
        }

        // Runs on every call made while lives are 0, including the 0-refresh calls.
        if (lives == 0) // if lives is equal to 0
        {
            endGame(); // call the endGame function
        }

        if (lives == 3) // if lives is equal to 3
        {
            livesText.text = "Lives: " + lives + " (max)"; // make the lives text reflect the lives + includes "max" if lives are equal to 3
        } else
        {
            livesText.text = "Lives: " + lives; // make the lives text reflect the lives
        }
    }

    // funciton to update the time
    private void UpdateTime()
    {
        if (!gameOver) // if game over is false
        {
            time++; // increment time
            textTime.text = "" + time; // make the textTime reflect the time
        }
    }
}
