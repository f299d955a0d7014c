using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prebuilds inactive copies of each prefab. An object counts as free while it is inactive in the
/// hierarchy.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler SharedInstance; // singleton

    public List<GameObject> pooledObjects; // list of all pooled objects
    public GameObject[] objectsToPool; // array of pools objects (bullets)
    public int amountToPool; // amount of bullets to pool

    // Singleton
    void Awake()
    {
        // Several poolers exist in the scene, and each Awake overwrites this field, so the last
        // one wins. The other scripts look their pooler up by object name instead.
        SharedInstance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // create new list of pooled object
        pooledObjects = new List<GameObject>();

        // runs this loop depending on how many items are in objectsToPool
        for (int i = 0; i < objectsToPool.Length; i++)
        {
            // Pool size is objectsToPool.Length times amountToPool. For example, 2 prefabs with
            // amountToPool 10 give 20 objects.
            for (int j = 0; j < amountToPool; j++) // runs until the amountToPool variable (the amount of bullets wanted in the pool) is equal or less than to the index of the pooledObjects list game object
            { 
                GameObject obj = Instantiate(objectsToPool[i]); // get the object from the array and save it
                obj.SetActive(false); // set the object to not active
                pooledObjects.Add(obj); // adds the object to a list
                // Parenting keeps the inactive copies grouped under this object in the hierarchy.
                obj.transform.SetParent(transform); // sets the game object as a child of this game object script
            }
        }
    }
    
    // function that get a pooled object
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++) // runs until i is equal or less than the amount of the pooled objects (bullets)
        {
            // Each pass tries a random index, so the search is random rather than in order and
            // may miss a free object. Callers must accept null.
            int pick = Random.Range(0, pooledObjects.Count); // select a random item in the pooled list as pick up until pooledObjects.Count
            if (!pooledObjects[pick].activeInHierarchy)   // if pick is not active in the hierachy
            {
                return pooledObjects[pick]; // return pooledObject
            }
        }
        return null;
    }
}
