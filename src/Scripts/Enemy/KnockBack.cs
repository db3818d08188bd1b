/*
 * Pushes a Player-tagged object away from this object on contact; with useCollider off, Knock can
 * be called from other code instead.
 */
using UnityEngine;

public class KnockBack : MonoBehaviour
{
    public bool useCollider = true;
    public float knockbackForce;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (useCollider)
        {
            Knock(collision);
        }
    }

    public void Knock(Collision2D col)
    {
        if (col.transform.tag == "Player")
        {
            // Direction runs from this object's centre to the player's centre and is normalised,
            // so the push strength depends only on knockbackForce.
            Vector2 direction = col.transform.position - transform.position;

            col.gameObject.GetComponent<Rigidbody2D>().AddForce(direction.normalized * knockbackForce);
        }
    }
}
