using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a number of collectibles, one after another, when an enlarged "Likes" object enters the trigger.
/// </summary>
public class BigCollect : MonoBehaviour
{
    public GameObject collectible, Parent;
    public int number;
    public float delay;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a Likes object scaled above 1 on x counts. Each qualifying entry starts its own
        // batch, so repeated entries overlap.
        if(collision.transform.tag == "Likes" && collision.transform.localScale.x > 1)
        {
            StartCoroutine(Winner());
        }
    }

    IEnumerator Winner()
    {
        // Waits delay before each spawn, the first included; a number of zero or less spawns
        // nothing.
        for (int i = 0; i < number; i++)
        {
            yield return new WaitForSeconds(delay);
            Instantiate(collectible, this.transform.position, Quaternion.identity, Parent.transform);
            yield return null;
        }
    }
}
