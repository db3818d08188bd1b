/*
 * Aims a grappling line from the player toward the mouse. Pressing swingKey while the aim ray
 * reaches a hookable surface hangs the player from that point with a DistanceJoint2D and draws the
 * rope with the LineRenderer. The hook point is stored relative to the hit object, so it follows
 * that object if it moves. While swinging, horizontal input adds impulses, player speed is halved,
 * and the collider turns off near platformMask colliders. OnSwingRelease scales velocity by
 * boostForce and restores the speed, collider, joint and line.
 */
using UnityEngine;

public class Swing : MonoBehaviour
{
    public KeyCode swingKey = KeyCode.Mouse0;
    public bool showAim;

    public Gradient aimColor;

    public Gradient hitColor;

    public float swingForce;
    public float boostForce;
    public LayerMask hookableMask;
    public LayerMask platformMask;
    public PlayerData player;
    /// <summary>
    /// The value read at Start; release restores it, so halving does not build up across swings.
    /// </summary>
    private float originalSpeed;

    private RaycastHit2D hit;
    private LineRenderer line;

    private Gradient lineGradient;

    private DistanceJoint2D distanceJoint;
    private Rigidbody2D rb;
    private Collider2D playerCollider;

    private Vector2 targetPosition;
    private Vector2 targetDirection;
    private Vector2 targetRelativeDirection;

    // Start is called before the first frame update
    private void Start()
    {
        originalSpeed = player.speed;
        rb = GetComponent<Rigidbody2D>();
        distanceJoint = GetComponent<DistanceJoint2D>();
        line = GetComponent<LineRenderer>();
        playerCollider = GetComponent<Collider2D>();
        line.enabled = showAim;
        lineGradient = line.colorGradient;
        distanceJoint.enabled = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Aim is recomputed only while free, so during a swing hit keeps the hooked target.
        if (!player.grappling && !player.swinging)
        {
            targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            targetDirection = targetPosition - (Vector2) transform.position;
            hit = Physics2D.Raycast(transform.position, targetDirection, player.MaxGrappleDistance, hookableMask);

            if (showAim)
            {
                line.SetPosition(0, transform.position);
                line.SetPosition(1, (Vector2) transform.position + targetDirection.normalized * player.MaxGrappleDistance);

                // The colour shows whether the ray, limited to MaxGrappleDistance, reaches a
                // hookable collider.
                line.colorGradient = hit.collider != null ? hitColor : aimColor;
            }
        }

        if (Input.GetKeyDown(swingKey) && !player.respawn && hit.collider != null)
        {
            // Within 1 unit of a platform the collider is switched off, so the player passes
            // through it while swinging.
            if (Physics2D.OverlapCircle(transform.position, 1, platformMask))
            {
                playerCollider.enabled = false;
            }

            // Offset of the hook point from the hit object's origin, reapplied each frame to
            // follow the object.
            targetRelativeDirection = hit.point - (Vector2) hit.transform.position;
            targetPosition = hit.point;

            player.speed /= 2;
            distanceJoint.connectedAnchor = targetPosition;
            distanceJoint.enabled = true;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, targetPosition);
            line.enabled = true;
            line.colorGradient = lineGradient;
            player.swinging = true;
        }

        if (player.swinging)
        {
            // If the hooked collider no longer exists, the swing ends.
            if (hit.collider != null)
            {
                if (Physics2D.OverlapCircle(transform.position, 1, platformMask))
                {
                    playerCollider.enabled = false;
                }
                else
                {
                    playerCollider.enabled = true;
                }
                targetPosition = hit.transform.position + (Vector3) targetRelativeDirection;
                distanceJoint.connectedAnchor = targetPosition;
                // Impulse mode adds the axis times swingForce to momentum on every frame.
                rb.AddForce(new Vector2(Input.GetAxis("Horizontal") * swingForce, 0), ForceMode2D.Impulse);
                line.SetPosition(0, transform.position);
                line.SetPosition(1, targetPosition);
            }
            else
            {
                OnSwingRelease();
            }
        }

        if (Input.GetKeyUp(swingKey) && player.swinging)
        {
            OnSwingRelease();
        }
    }

    //reset variables
    void OnSwingRelease()
    {
            // A boostForce of 1 keeps the speed, and 1.5 turns a speed of 4 into 6.
            rb.velocity *= boostForce;
            player.speed = originalSpeed;
            playerCollider.enabled = true;
            distanceJoint.enabled = false;
            line.enabled = showAim;
            player.swinging = false;
    }
}
