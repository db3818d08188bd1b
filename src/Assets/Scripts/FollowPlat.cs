/*
 * Carries the player with a moving platform: during contact the player's horizontal velocity is
 * replaced by the platform's, and that value also goes to the movement script as externalForce,
 * which is zeroed when contact ends.
 */
using UnityEngine;

public class FollowPlat : MonoBehaviour
{
    Rigidbody2D rb;
    Rigidbody2D collidedRB;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {

            collidedRB = collision.gameObject.GetComponent<Rigidbody2D>();
            // Only x is overwritten, so the player's own vertical speed, such as a jump, survives.
            collidedRB.velocity = new Vector2(0, collidedRB.velocity.y);
            collidedRB.velocity += new Vector2(rb.velocity.x, 0);

            MovementWithAcceleration movement = collision.gameObject.GetComponent<MovementWithAcceleration>();
            movement.externalForce = new Vector2(rb.velocity.x, 0);
        }
    }

    void OnCollisionExit2D(Collision2D collision) {
        if (collision.transform.tag == "Player")
        {
            MovementWithAcceleration movement = collision.gameObject.GetComponent<MovementWithAcceleration>();
            movement.externalForce = Vector2.zero;
        }
    }
}
