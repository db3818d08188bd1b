/*
 * Patrols an enemy through a list of points and chases the target while it is inside data.range.
 * It also publishes the triggered flag on the shared data asset, which ChargedAttack reads.
 * Movement pauses while data.attacking is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointPatrol : MonoBehaviour
{
    public GameObject target;
    public BasicEnemyData data;
    public List<Vector3> patrolPoints;

    Vector3 direction;
    int count;
    Quaternion lookRotation;
    float angle;

    private SpriteRenderer sR;

    // Start is called before the first frame update
    void Start()
    {
        sR = GetComponent<SpriteRenderer>();
    }

    private void FixedUpdate()
    {
        // Comparing squared distances avoids a square root; with range 5, the target is chased
        // when it is closer than 5 units.
        if ((target.transform.position - transform.position).sqrMagnitude < data.range * data.range)
        {
            MoveTowards(target.transform.position);
            data.triggered = true;
        }
        else
        {
            // Needs at least one patrol point whenever the target is out of range.
            MoveTowards(patrolPoints[count]);
            data.triggered = false;
        }
    }

    void MoveTowards(Vector3 targetPosition)
    {
        // While attacking, neither rotation nor position changes here; ChargedAttack controls the
        // body during that time.
        if (data.attacking == false)
        {
            direction = (targetPosition - transform.position).normalized;
            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, data.rotationSpeed);

            // Flipping the sprite on Y when heading left keeps it upright after the rotation turns
            // it past 90°.
            if (direction.x < 0)
            {
                sR.flipY = true;
            }
            else
            {
                sR.flipY = false;
            }

            transform.position = Vector2.MoveTowards(transform.position, targetPosition, data.speed * 0.1f);

            // The index moves on when within √0.1 ≈ 0.32 of the current point, wrapping to 0 after
            // the last; this check also runs while chasing the target.
            if ((patrolPoints[count] - transform.position).sqrMagnitude < 0.1f)
            {
                count = count == patrolPoints.Count - 1 ? 0 : (count + 1);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, data.range);

        foreach (var o in patrolPoints)
        {
            Gizmos.DrawSphere(o, .4f);
        }
    }
}
