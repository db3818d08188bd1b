/*
 * Makes an object bob vertically by yDisplacement around its start height. One coroutine watches
 * the position and alternately starts an upward Lerp that takes about a third of a second and a
 * downward Lerp that takes about one second. The bob begins from the lower point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flying : MonoBehaviour
{
    Vector3 oriPos;
    Vector3 upPos;
    Vector3 downPos;

    bool idle;
    public float yDisplacement;

    // Start is called before the first frame update
    void Start()
    {
        idle = true;
        oriPos = transform.position;
        upPos = new Vector3(transform.position.x, transform.position.y + yDisplacement);
        downPos = new Vector3(transform.position.x, transform.position.y - yDisplacement);
        StartCoroutine(FlyUp());
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        while (idle)
        {
            // Exact equality works because Lerp clamps t at 1 and lands exactly on the endpoint.
            // The new coroutine moves off the point in its first step, so only one is started each
            // time.
            if(transform.position == upPos)
            {
                StartCoroutine(FlyDown());
            }
            if (transform.position == downPos)
            {
                StartCoroutine(FlyUp());
            }
            yield return null;
        }
    }

    IEnumerator FlyUp()
    {
        //Lerp Up Down//
        float duration = 0;
        // duration grows by 3 per second, so the rise takes about 1/3 s; FlyDown grows by 1 per
        // second, so the fall takes about 1 s.
        while(duration < 1f && idle)
        {
            duration += Time.deltaTime * 3;
            transform.position = Vector3.Lerp(downPos, upPos, duration);
            yield return null;
        }
    }

    IEnumerator FlyDown()
    {
        float duration = 0;
        while (duration < 1f && idle)
        {
            duration += Time.deltaTime * 1;
            transform.position = Vector3.Lerp(upPos, downPos, duration);
            yield return null;
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
