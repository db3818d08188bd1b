/*
 * Moves the object back and forth between p1 and p2 forever. Two coroutines each Lerp one leg and
 * then start the other. The shared duration field holds the progress of the current leg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BacForth : MonoBehaviour
{
    public Transform p1;
    public Transform p2;
    public float duration;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Bounce1());
    }

    public IEnumerator Bounce1()
    {
        // duration grows by speed per second, so speed 0.5 gives 2 seconds per leg. The endpoints
        // are read every frame, so moving p1 or p2 changes the path.
        while(duration <= 1)
        {
            duration += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(p1.position, p2.position, duration);
            yield return null;
        }
        // Resetting duration before starting the other leg is required, because both legs share
        // the field; its inspector value sets the starting progress of the first leg.
        duration = 0;
        StartCoroutine(Bounce2());
        yield return null;
    }

    public IEnumerator Bounce2()
    {
        while (duration <= 1)
        {
            duration += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(p2.position, p1.position, duration);
            yield return null;
        }
        duration = 0;
        StartCoroutine(Bounce1());
        yield return null;
    }
}
