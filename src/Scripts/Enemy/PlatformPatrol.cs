/*
 * Walks an enemy back and forth along a platform, turning around when a short downward-forward
 * raycast finds no ground ahead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformPatrol : MonoBehaviour
{
    public LayerMask mask;
    public BasicEnemyData enemy;

    bool moveLeft;
    bool changedDirection;

    RaycastHit2D hit;

    // FixedUpdate is called at a fixed interval and is independent of frame rate.
    void FixedUpdate()
    {

        // Moves speed × 0.1 units per fixed step; speed 2 gives 0.2 units.
        transform.position = new Vector3((moveLeft ? transform.position.x - enemy.speed * 0.1f : transform.position.x + enemy.speed * 0.1f),
            transform.position.y, transform.position.z);

        // The ray points down at 45° on the walking side and is 1 unit long, so it detects the
        // edge just ahead.
        hit = Physics2D.Raycast(transform.position, new Vector2(moveLeft ? -1 : 1, -1), 1f, mask);

        if (hit.collider != null)
        {
            changedDirection = false;
        }
        else
        {
            // changedDirection allows only one turn until ground is found again, so the enemy does
            // not flip every step while the ray is still over empty space.
            if (!changedDirection)
            {
                moveLeft = !moveLeft;
                changedDirection = true;
            }
        }
    }
}
