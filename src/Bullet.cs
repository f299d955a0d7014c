using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves forward every frame and hides itself after a delay, so it can go back to the pool instead
/// of being destroyed.
/// </summary>
public class Bullet : MonoBehaviour
{
    private GameObject bulletController;

    [SerializeField]
    private float speed;

    // Start is called before the first frame update
    void Start()
    {
        bulletController = GameObject.Find("Bullet Controller"); // gameObject for bullet controller
        // Start runs only once per instance, so only the first activation snaps the bullet to the
        // controller. Later reuses rely on BulletController setting the position before activating
        // it.
        transform.position = bulletController.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is in units per frame, because it is not scaled by Time.deltaTime.
        transform.Translate(Vector3.forward * speed); // moves bullet forward at given speed
        StartCoroutine("bulletCoroutine"); // calls the bulletCoroutine function
    }

    private IEnumerator bulletCoroutine()
    {
        yield return new WaitForSeconds(2); // wait 2 seconds
        this.gameObject.SetActive(false); // set gameObject to not active
    }
}
