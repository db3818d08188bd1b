/*
 * Drives a 2D character on a Rigidbody2D from keyboard input, reading and writing the shared
 * PlayerData asset that other components also use. Update casts two short rays down to set
 * grounded, picks the gravity scale for rising and falling, starts jumps, and remembers a recent
 * external force so that a jump pressed just after it still gets its push. FixedUpdate sets
 * horizontal velocity from the Horizontal axis or divides it down when there is no input, chooses
 * run or idle animations and flips the sprite. It then clamps velocity through LimitVelocity.
 */
using UnityEngine;

public class MovementWithAcceleration : MonoBehaviour
{
    /// <summary>
    /// Divisor applied to x velocity on each physics step without input; 2 halves the speed every
    /// step, and 1 leaves it unchanged.
    /// </summary>
    [SerializeField] private float horizontalDamping = 1;
    /// <summary>
    /// Per-axis speed caps used by LimitVelocity and returned by CheckMaxVelocity; only the
    /// rightward x cap is raised by externalForce.x.
    /// </summary>
    [SerializeField] private Vector2 maxVelocity = Vector2.one;
    [SerializeField] private float groundDistance = 0.1f;
    /// <summary>
    /// Offsets from the transform where the two ground rays start; a hit on groundLayer within
    /// groundDistance from either one counts as grounded.
    /// </summary>
    [SerializeField] private Vector2 leftCheck = Vector2.down;
    [SerializeField] private Vector2 rightCheck = Vector2.down;
    [SerializeField] private KeyCode jumpKey = KeyCode.W;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private PlayerData player;
    [SerializeField] private BooleanReference showCutscene;

    /// <summary>
    /// Push set from outside; it is added to horizontal velocity while moving and, through
    /// lastExternalForce, to the jump force.
    /// </summary>
    public Vector2 externalForce = new Vector2(0, 0);
    /// <summary>
    /// Seconds a nonzero externalForce stays remembered in lastExternalForce after it returns to
    /// zero.
    /// </summary>
    private float forceCD = 0.1f;
    private float forceTimer;
    private Vector2 lastExternalForce;

    private Animator animator;

    private Bounds colliderBounds;

    private float jumpTime = 1;

    private Rigidbody2D rb;

    private SpriteRenderer sR;

    private RaycastHit2D leftHit;
    private RaycastHit2D rightHit;


    void Start()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        sR = GetComponent<SpriteRenderer>();

    }

    void Update()
    {
        // The latest nonzero force is kept and its expiry moves forward on each frame it is
        // present; with forceCD 0.1, a force last seen at time 5.0 still adds to a jump pressed
        // before 5.1.
        if (externalForce != Vector2.zero)
        {
            lastExternalForce = externalForce;
        }

        if (externalForce != Vector2.zero)
        {
            forceTimer = Time.time + forceCD;
        }

        if (Time.time > forceTimer && lastExternalForce != Vector2.zero)
        {
            lastExternalForce = Vector2.zero;
        }

        //check if grounded
        leftHit = Physics2D.Raycast((Vector2) transform.position + leftCheck, new Vector2(0, -1), groundDistance,
            groundLayer);

        rightHit = Physics2D.Raycast((Vector2) transform.position + rightCheck, new Vector2(0, -1), groundDistance,
            groundLayer);

        //if one of the checks hit collider, that means player is on the ground
        if (leftHit.collider != null || rightHit.collider != null)
        {
            // Landing plays only on the frame that goes from airborne to grounded, and not while
            // sliding, respawning, dead or showing the damage animation.
            if (!player.grounded && !player.sliding && !player.respawn && player.health > 0)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged"))
                {
                    animator.Play("PlayerLand", 1);
                }
            }

            // Touching ground restores the base gravity scale of 2 and clears jumping, which lets
            // the jump key work again.
            rb.gravityScale = 2;
            player.jumping = false;
            player.grounded = true;
        }
        else
        {
            player.grounded = false;
        }

        //if player is not swinging or grappling and rb is falling...
        if (rb.velocity.y < 1 && !player.swinging && !player.grappling && !player.grounded)
        {
            // The y < 1 threshold also catches the top of the arc, not only downward motion.
            rb.gravityScale = player.FallingGravity;

            if (!player.respawn && !player.sliding && player.health > 0)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged"))
                {
                    animator.Play("PlayerFall");
                }
            }
        }

        //jump
        if (Input.GetKeyDown(jumpKey) && !player.jumping && !player.grappling && !player.respawn)
        {
            // No jump during the death animation; jumping then stays true until a ground ray
            // clears it.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDeath"))
            {
                jumpTime = 0;
                // The force adds the current x velocity and any remembered push to the jump force;
                // with x velocity 3, JumpForce 1000 and no push, it is (3, 1000).
                rb.AddForce(new Vector2(rb.velocity.x, player.JumpForce) + lastExternalForce);
                player.jumping = true;
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged"))
                {
                    animator.Play("PlayerJump");
                }
            }
        }

        //keep falling smoothly if jumping
        if (player.jumping)
        {
            // For JumpDuration seconds the lighter landing gravity stays in effect, so holding the
            // key gives a higher jump.
            if (jumpTime >= player.JumpDuration)
            {
                rb.gravityScale = player.FallingGravity;
            }
            else
            {
                jumpTime += Time.deltaTime;
            }
        }

        //if release key when jumping
        if (Input.GetKeyUp(jumpKey))
        {
            // Releasing the key ends the lighter-gravity phase at once, so a short press gives a
            // short jump.
            jumpTime = 0;
            rb.gravityScale = player.FallingGravity;
        }

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            player.sliding = false;
        }
    }

    void FixedUpdate()
    {
        // The sprite still flips while swinging, sliding or in a cutscene, but velocity changes
        // only outside those states.
        if (Input.GetAxis("Horizontal") != 0 && player.health > 0)
        {
            if (!player.swinging && !player.grappling && !player.respawn && !showCutscene.IsTrue && !player.sliding)
            {
                // Velocity is set directly: axis times player.speed plus the external push, with y
                // kept from physics.
                rb.velocity = new Vector2(externalForce.x + Input.GetAxis("Horizontal") * player.speed, rb.velocity.y);

                if (player.grounded && !player.sliding && !player.jumping)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged"))
                    {
                        animator.Play("PlayerRun");
                    }
                }
            }

            //only allow to flipx if player is not grappling
            if (!player.grappling)
            {
                if (Input.GetAxis("Horizontal") > 0)
                {
                    sR.flipX = true;
                }
                else
                {
                    sR.flipX = false;
                }
            }
        }
        else if (rb.velocity.x != 0 && !player.swinging && !player.sliding && !player.respawn)
        {
            // Component-wise division leaves y unchanged; with horizontalDamping 1.25, an x speed
            // of 10 drops to 8 and then to 6.4 over two steps.
            rb.velocity /= new Vector2(horizontalDamping, 1);

            if (player.grounded && player.health > 0)
            {
                // Idle does not override the landing or damage animation, and is not played while
                // jumping.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerLand"))
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged") && !player.jumping)
                    {
                        animator.Play("PlayerIdle");
                    }
                }
            }
        }

        LimitVelocity();
    }

    private void LimitVelocity()
    {
        // With cap 8 and push 4, the body may reach 12 to the right but only 8 to the left.
        if (rb.velocity.x > maxVelocity.x + externalForce.x)
        {
            rb.velocity = new Vector2(maxVelocity.x + externalForce.x, rb.velocity.y);
        }

        if (rb.velocity.x < -maxVelocity.x)
        {
            rb.velocity = new Vector2(-maxVelocity.x, rb.velocity.y);
        }

        if (rb.velocity.y > maxVelocity.y)
        {
            rb.velocity = new Vector2(rb.velocity.x, maxVelocity.y);
        }

        if (rb.velocity.y < -maxVelocity.y)
        {
            rb.velocity = new Vector2(rb.velocity.x, -maxVelocity.y);
        }
    }

    /// <summary>
    /// Shows the two ground-ray origins and lengths in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere((Vector2) transform.position + leftCheck, 0.2f);
        Gizmos.DrawRay((Vector2) transform.position + leftCheck, new Vector2(0, -groundDistance));
        Gizmos.DrawSphere((Vector2) transform.position + rightCheck, 0.2f);
        Gizmos.DrawRay((Vector2) transform.position + rightCheck, new Vector2(0, -groundDistance));
    }

    /// <summary>
    /// Returns the cap for "x" or "y"; any other string logs a message and returns 0.
    /// </summary>
    public float CheckMaxVelocity(string input)
    {
        switch (input)
        {
            case "x":
                return maxVelocity.x;
            case "y":
                return maxVelocity.y;
            default:
                Debug.Log("checkvelocity = default");
                return 0;
        }
    }
}
