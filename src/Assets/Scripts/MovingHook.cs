/*
 * Sends hooks along a path: it hides both endpoint markers, then spawns a hook prefab at p1 and
 * gives its Hook component both endpoints and hookSpeed to travel with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingHook : MonoBehaviour
{
    public Transform p1;
    public Transform p2;
    public GameObject hook;
    public float interval;
    public float hookSpeed;
    void Start()
    {
        p1.GetComponent<SpriteRenderer>().enabled = false;
        p2.GetComponent<SpriteRenderer>().enabled = false;
        StartCoroutine(Spawn());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Spawn() 
    {
        GameObject newHook = Instantiate(hook, p1.position, Quaternion.identity);
        newHook.GetComponent<Hook>().p1 = p1;
        newHook.GetComponent<Hook>().p2 = p2;
        newHook.GetComponent<Hook>().speed = hookSpeed;
        yield return new WaitForSeconds(interval);
        // The coroutine restarts itself after each wait, so a new hook appears every interval
        // seconds.
        StartCoroutine(Spawn());
        yield return null;
    }
}
