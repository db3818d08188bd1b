/*
 * Makes a block that drops onto a Player standing below it. Start measures the gap to whatever
 * lies below. Each frame, Update raises a stomp flag when the first hit below is the player. A
 * looping coroutine waits for the flag, shakes the block for half a second, drops it by the
 * measured gap, pauses, rises back, then clears the flag and starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Thwamp : MonoBehaviour
{
    Vector2 oriPos;
    float groundDist;
    bool stomp;

    void Start()
    {
        oriPos = transform.position;
        stomp = false;
        // The ray has no length limit or mask; if it hits nothing, distance is 0 and the block
        // does not move when it drops.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up);
        groundDist = hit.distance;
        StartCoroutine(Attack());
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up);
        // Only the first thing hit counts, so anything between the block and the player hides the
        // player.
        if (hit.transform != null && hit.transform.tag == "Player")
        {
            stomp = true;
        }
    }

    IEnumerator Attack()
    {
        yield return new WaitUntil(() => stomp);
        float timer = Time.time + 0.5f;
        while (Time.time < timer)
        {
            // Each frame it jitters up to 0.3 units from oriPos in a random direction, then snaps
            // back when the half-second ends.
            transform.position = oriPos + Random.insideUnitCircle * new Vector2(0.3f, 0.3f);
            yield return null;
        }
        transform.position = oriPos; //Reset Position

        float duration = 0f;
        float speed = 1f;
        // The drop advances at 2 per second (about 0.5 s); the rise at 1 per second takes about 1
        // s.
        while (duration < 1f)
        {
            duration += Time.deltaTime * speed * 2;
            transform.position = Vector2.Lerp(oriPos, oriPos - new Vector2(0, groundDist), duration);
            yield return null;
        }
        duration = 0f;
        yield return new WaitForSeconds(0.5f);
        while (duration < 1f)
        {
            duration += Time.deltaTime * speed;
            transform.position = Vector2.Lerp(oriPos - new Vector2(0, groundDist), oriPos, duration);
            yield return null;
        }
        // Detections made during the cycle are discarded here; if the player is still below,
        // Update raises the flag again on the next frame.
        stomp = false;
        StartCoroutine(Attack());
    }

}
