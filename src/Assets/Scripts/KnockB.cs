/*
 * Pushes this body away from a target for a short burst: KnockBack zeroes horizontal velocity and
 * picks the side opposite the target, then a coroutine sets a flag for 0.2 seconds while Update
 * adds frame-scaled force that way, tilted slightly upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KnockB : MonoBehaviour
{
    bool direction = true; //true = right, false = left
    bool knock = false;
    Rigidbody2D rb;

    public int knockbackForce;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (knock)
        {
            if (direction)
            {
                rb.AddForce(knockbackForce * new Vector2(1, 0.1f) * Time.deltaTime);
            }
            else
            {

                rb.AddForce(knockbackForce * new Vector2(-1, 0.1f) * Time.deltaTime);
            }
        }
    }

    public void KnockBack(Transform target)
    {

        Vector2 knockVector = target.position - transform.position;

        rb.velocity = new Vector2(0f, rb.velocity.y);
        // A target with the same x counts as on the right, so the push goes left.
        if (knockVector.x >= 0)
        {
            direction = false;
        }
        else
        {
            direction = true;
        }
        StartCoroutine(Knocks());
    }

    private IEnumerator Knocks()
    {
        knock = true;
        yield return new WaitForSeconds(0.2f);
        knock = false;
        yield return false;
    }
}
