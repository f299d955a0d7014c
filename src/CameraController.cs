using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every sound is chosen by its index into sources, so the inspector order of that array must match
/// these indices.
/// </summary>
public class CameraController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] sources; // array to store game objects
    [SerializeField]
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // function to play player hit sound
    public void playHitSound()
    {
        sources[1].GetComponent<AudioSource>().Play();
    }

    // function to play UI click sound
    public void playUIClickSound()
    {
        sources[3].GetComponent<AudioSource>().Play();
    }

    // function to play gold sound
    public void playGoldSound()
    {
        sources[8].GetComponent<AudioSource>().Play();
    }

    // function to play powerup sound
    public void playPowerupSound()
    {
        sources[9].GetComponent<AudioSource>().Play();
    }

    // function to play start game sound
    public void playStartGameSound() 
    {
        // Source 4 is stopped before 0 starts so the two clips do not overlap.
        sources[4].GetComponent<AudioSource>().Stop();
        sources[0].GetComponent<AudioSource>().Play();
    }

    // function to play UI sound
    public void playUISound() 
    {
        // This stops the clip that gameOverSound started and starts the clip that
        // playStartGameSound later stops.
        sources[2].GetComponent<AudioSource>().Stop();
        sources[4].GetComponent<AudioSource>().Play();
    }

    // function to play game over sound
    public void playGameOverSound()
    {
        // The game-over sequence plays source 6 now, source 7 after 2 seconds, and source 2 after
        // 3.5 seconds.
        sources[0].GetComponent<AudioSource>().Stop();
        sources[6].GetComponent<AudioSource>().Play();

        StartCoroutine("youLoseCoroutine");
        StartCoroutine("gameOverSound");
    }

    // coroutine to play youlose sound
    private IEnumerator youLoseCoroutine()
    {
        yield return new WaitForSeconds(2);
        sources[7].GetComponent<AudioSource>().Play();
    }

    // coroutine to play game over sound
    private IEnumerator gameOverSound()
    {
        yield return new WaitForSeconds(3.5f);
        sources[2].GetComponent<AudioSource>().Play();
    }
}
