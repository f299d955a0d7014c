using UnityEngine;

/// <summary>
/// Sends the object back to its pool once it is outside ±25 on x or z, one unit past the ±24 play area.
/// </summary>
public class DestroyOutOfBounds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // if position x of child class (bullets) is greater than or equal to than 25 or is less than or equal to negative 25 or z of child class (bullets)...
        if (transform.position.x >= 25 || transform.position.x <= -25 || transform.position.z >= 25 || transform.position.z <= -25)
        {
            gameObject.SetActive(false); // set game object to not active
        }
    }
}
