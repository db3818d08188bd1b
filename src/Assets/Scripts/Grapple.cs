/*
 * Runs a grappling hook whose state lives in PlayerData flags: free, swinging or grappling. While
 * free, Update raycasts toward the mouse on the hookable layers and places the aim cursor, pew
 * effect and a highlight over the surface that would be hit. Firing on a hit anchors a
 * DistanceJoint2D there and starts a swing; a miss shows a hook that FixedUpdate reels back. The
 * grapple key turns a swing into a pull, which FixedUpdate performs by shortening the joint until
 * StopGrapple ends it; releasing fire or a respawn calls OnSwingRelease instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Grapple : MonoBehaviour
{
    //Control
    [Header("Input Keys")]
    public KeyCode fireKey = KeyCode.Mouse0;
    public KeyCode grappleKey = KeyCode.Space;
    public KeyCode upKey = KeyCode.W;
    public KeyCode downKey = KeyCode.S;
    //Aiming
    [Header("Aiming")]
    public bool showAim;
    /// <summary>
    /// Degrees subtracted from the aim angle before the cursor and pew effect are rotated.
    /// </summary>
    public float cursorAngle;
    /// <summary>
    /// How far toward the mouse the cursor sits; the pew effect uses half of it.
    /// </summary>
    public float cursorDistance;
    //float to represent amount of shooting force
    [Header("Forces")]
    public float force;
    public float swingForce;
    public float swingBoostMultiplier;
    public float grappleBoostForce;
    //Float to represent speed of grapple
    public float grappleSpeed;
    //float to represent speed of rope
    public float adjustSpeed;
    /// <summary>
    /// Radius of the platform check when firing; the grapple arrival test compares it with a
    /// squared distance, so a value of 4 ends the pull within 2 units.
    /// </summary>
    public float platformDetectionRadius;
    //SpriteRenderer for hook/grapple
    public SpriteRenderer hookSprite;
    //GameObject for aim/hit marker
    public GameObject aimCursor;
    //Color representing default marker color
    public Color aimColor;
    //Color representing hit marker color
    public Color hitColor;
    //LayerMask for hookable surface/objects
    public LayerMask hookableMask;
    //LayerMask for platforms
    public LayerMask platformMask;
    //SpriteMask for highlight
    [Header("UI")]
    public SpriteMask highlight;
    //PlayerData object
    [Header("Objects")]
    public PlayerData player;
    public AudioManager audioManager;
    public BooleanReference showCutScene;


    /// <summary>
    /// Set when the hook lands on an Enemy-tagged collider; StopGrapple plays that enemy's death
    /// and clears it.
    /// </summary>
    private bool enemyHit;
    /// <summary>
    /// True while a missed hook is reeled back; it stops aiming and firing until FixedUpdate
    /// finishes.
    /// </summary>
    private bool grappleFail;

    private int hitObjectLayer;
    /// <summary>
    /// player.speed as read at Start, restored whenever a swing or pull ends.
    /// </summary>
    private float originalSpeed;
    private float failCount = 0f;
    //Animator component for player
    private Animator animator;
    //Rigidbody2D component for player
    private Rigidbody2D rb;
    //Ray to represent mouse click hit
    private RaycastHit2D hit;
    //LineRenderer component
    private LineRenderer line;
    //Gradient to smooth LineRenderer
    private Gradient lineGradient;
    //GameObject to represent object hit by hit ray
    private GameObject hitObject;

    /// <summary>
    /// Child animator named pew, located in Start; the aim and fire code needs it present.
    /// </summary>
    private Animator pew;

    //DistanceJoint2D component
    private DistanceJoint2D distanceJoint;
    //Collider2D for player
    private Collider2D playerCollider;
    //SpriteRenderer for cursorSprite
    private SpriteRenderer cursorSprite;
    //SpriteRenderer for player
    private SpriteRenderer sR;

    //Vector to represent target position to be used when calculating hook/grapple sprite angle
    private Vector2 targetPosition;
    //Vector to represent target direction to be used when calculating hook/grapple sprite angle
    private Vector2 targetDirection;
    //Vector to represent target relative direction (if hit object not null)
    private Vector2 targetRelativeDirection;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        playerCollider = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        sR = GetComponent<SpriteRenderer>();
        distanceJoint = GetComponent<DistanceJoint2D>();
        line = GetComponent<LineRenderer>();
        cursorSprite = aimCursor.GetComponent<SpriteRenderer>();
        foreach (Animator child in GetComponentsInChildren<Animator>())
        {
            if(child.gameObject.name == "pew") 
            {
                pew = child;
            }
        }
        
        
        // Hook, highlight, joint and rope start off, so nothing holds the player until the first
        // hit.
        hookSprite.enabled = false;
        highlight.enabled = false;
        distanceJoint.enabled = false;
        line.enabled = false;

        // The rope's inspector gradient, reapplied each time the rope is shown.
        lineGradient = line.colorGradient;
        aimCursor.SetActive(showAim);
        originalSpeed = player.speed;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame a respawn is flagged, any swing or pull is dropped.
        if(player.respawn) {
            OnSwingRelease();
        }
        // Aim is refreshed only while free; during a swing, pull or retraction, hit keeps the
        // result of the shot that started it, and later code relies on that.
        if (!player.grappling && !player.swinging && !grappleFail)
        {
            targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            targetDirection = targetPosition - new Vector2(transform.position.x, transform.position.y);
            // Hookable surfaces within MaxGrappleDistance along the aim line; hit.collider is null
            // when nothing is there.
            hit = Physics2D.Raycast(transform.position, targetDirection, player.MaxGrappleDistance, hookableMask);
            if (showAim)
            {
                //update cursor position and rotation to match target position and direction
                Vector2 newTargetPosition = Vector2.MoveTowards(new Vector2(transform.position.x, transform.position.y), targetPosition, cursorDistance);
                Vector2 newtargetDirection = newTargetPosition - new Vector2(transform.position.x, transform.position.y);
                float angle = Mathf.Atan2(newtargetDirection.y, newtargetDirection.x) * Mathf.Rad2Deg - cursorAngle;
                aimCursor.transform.position = newTargetPosition;
                aimCursor.transform.eulerAngles = Vector3.forward * angle;

                // The pew effect points two units below the mouse and sits at half the cursor
                // distance.
                newTargetPosition = Vector2.MoveTowards(new Vector2(transform.position.x, transform.position.y), new Vector2(targetPosition.x, targetPosition.y - 2f), cursorDistance / 2f);
                newtargetDirection = newTargetPosition - new Vector2(transform.position.x, transform.position.y);
                angle = Mathf.Atan2(newtargetDirection.y, newtargetDirection.x) * Mathf.Rad2Deg - cursorAngle;
                pew.transform.position = newTargetPosition;
                pew.transform.eulerAngles = Vector3.forward * angle;

                //display highlighted surface if hook hits an object
                if (hit.collider != null)
                {
                    cursorSprite.color = hitColor;
                    // The hit surface must have a SpriteRenderer: its sprite, position, rotation
                    // and world scale are copied onto the highlight mask.
                    highlight.sprite = hit.collider.GetComponent<SpriteRenderer>().sprite;
                    highlight.transform.position = hit.collider.transform.position;
                    highlight.transform.rotation = hit.collider.transform.rotation;
                    highlight.transform.localScale = hit.collider.transform.lossyScale;
                    // flipX is not part of the transform scale, so the mask's x scale is negated
                    // to match.
                    if (hit.collider.GetComponent<SpriteRenderer>().flipX)
                    {
                        highlight.transform.localScale = new Vector3(-1f * highlight.transform.localScale.x, highlight.transform.localScale.y, highlight.transform.localScale.z);
                    }
                    highlight.enabled = true;
                }
                else
                {
                    cursorSprite.color = aimColor;
                    highlight.enabled = false;
                }
            }
        }

        // Firing needs no cut scene, an unpaused game (timeScale not 0), no active pull, no
        // respawn and no retraction in progress.
        if (Input.GetKeyDown(fireKey) && !showCutScene.IsTrue && Time.timeScale != 0 && !player.grappling && !player.respawn && !grappleFail)
        {
            // Euler z lies in 0 to 360, so e.g. 300 degrees plays the right-hand effect and 180
            // the left.
            if(pew.transform.eulerAngles.z < 80f 
            || pew.transform.eulerAngles.z > 270f) 
            {
                pew.Play("EffectPewRight");
            } else {
                pew.Play("EffectPewLeft");
            }
            if (hit.collider != null)
            {
                // Close to a platform the player collider is switched off, so the attached player
                // can pass through it.
                if (Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y), platformDetectionRadius, platformMask))
                {
                    playerCollider.enabled = false;
                }
                // Hit point stored relative to the hit object's origin, so later frames rebuild
                // the anchor from wherever that object has moved.
                targetRelativeDirection = hit.point - new Vector2(hit.transform.position.x, hit.transform.position.y);

                targetPosition = hit.point;
                Vector2 newtargetDirection = targetPosition - new Vector2(transform.position.x, transform.position.y);
                float angle = Mathf.Atan2(newtargetDirection.y, newtargetDirection.x) * Mathf.Rad2Deg - 90f;

                hookSprite.transform.position = targetPosition;
                hookSprite.transform.eulerAngles = Vector3.forward * angle;
                hookSprite.enabled = true;
                hookSprite.GetComponentInChildren<Animator>().Play("EffectTak");

                distanceJoint.connectedAnchor = targetPosition;
                distanceJoint.enabled = true;
                // The rope starts at the current player-to-hit distance, so attaching does not
                // yank the player in.
                distanceJoint.distance = (new Vector2(transform.position.x, transform.position.y) - targetPosition).magnitude;

                line.SetPosition(0, transform.position);
                line.SetPosition(1, targetPosition);
                line.enabled = true;
                line.colorGradient = lineGradient;
                aimCursor.SetActive(false);
                highlight.enabled = false;
                player.swinging = true;
                player.jumping = false;


                if (hit.collider.CompareTag("Enemy"))
                {
                    enemyHit = true;
                }

                // From the ground the player gets upward velocity force/20, e.g. 10 units per
                // second for force 200, and the rope loses one unit.
                if (player.grounded)
                {
                    rb.velocity = Vector2.up * force / 20f;
                    distanceJoint.distance--;
                }
                hitObject = hit.collider.gameObject;
                animator.Play("PlayerShootGrapple");
                if (hitObject != null && hitObject.CompareTag("Enemy"))
                {
                    audioManager.PlayAudio("EnemyHit");
                }
                else
                {
                    audioManager.PlayAudio("HookHit");
                }
            }
            else
            {
                OnMissedClick();
            }
        }

        if (player.swinging)
        {

            if (hit.collider != null)
            {
                // Pressing the grapple key turns the swing into a pull; FixedUpdate carries it
                // out.
                if (Input.GetKeyDown(grappleKey) && !player.respawn)
                {
                    line.enabled = true;
                    line.colorGradient = lineGradient;
                    player.grappling = true;
                    player.swinging = false;
                    audioManager.PlayAudio("Grapple");
                }
                else
                {
                    if (Input.GetKey(upKey))
                    {
                        // Up and down change rope length by adjustSpeed units per second; holding
                        // down also sets gravity scale 10 until the key comes up.
                        distanceJoint.distance -= adjustSpeed * Time.deltaTime;
                    }
                    if (Input.GetKey(downKey))
                    {
                        distanceJoint.distance += adjustSpeed * Time.deltaTime;
                        rb.gravityScale = 10f;
                    }
                    if (Input.GetKeyUp(downKey))
                    {
                        rb.gravityScale = player.FallingGravity;
                    }
                    // This check uses a fixed 1-unit radius, and the collider comes back as soon
                    // as no platform is within it.
                    if (Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y), 1f, platformMask))
                    {
                        playerCollider.enabled = false;
                    }
                    else
                    {
                        playerCollider.enabled = true;
                    }

                    targetPosition = (Vector2)hit.transform.position + targetRelativeDirection;
                    // Sideways input pushes only when the player is below the hit object and the
                    // rope is taut; e.g. joint 5 with the player 4.8 away gives no push.
                    if (transform.position.y < hit.transform.position.y)
                    {
                        if ((new Vector2(transform.position.x, transform.position.y) - targetPosition).magnitude >= distanceJoint.distance)
                        {
                            rb.AddForce(new Vector2(Input.GetAxis("Horizontal") * swingForce, 0), ForceMode2D.Impulse);
                        }
                    }

                    line.SetPosition(0, transform.position);
                    // The drawn rope ends half a hook-sprite width short of the anchor, back along
                    // the aim direction from the last free frame.
                    line.SetPosition(1, targetPosition - targetDirection.normalized * hookSprite.size.x / 2);

                    distanceJoint.connectedAnchor = targetPosition;
                    hookSprite.transform.position = targetPosition;

                    // Beyond twice MaxGrappleDistance, e.g. 20 units for a maximum of 10, the
                    // swing is dropped.
                    if ((new Vector2(transform.position.x, transform.position.y) - targetPosition).magnitude > player.MaxGrappleDistance * 2f)
                    {
                        OnSwingRelease();
                    }
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerDamaged") && !player.respawn && !player.grounded)
                    {
                        animator.Play("PlayerSwing");
                    }
                }
            }
            else
            {
                OnSwingRelease();
            }
        }

        // Releasing fire ends any swing or pull through OnSwingRelease, which skips StopGrapple's
        // hop and enemy death.
        if (Input.GetKeyUp(fireKey))
        {
            OnSwingRelease();
        }
    }

    // FixedUpdate is called at a fixed interval and is independent of frame rate. Put
    // physics code here.
    void FixedUpdate()
    {
        if (player.grappling)
        {
            if (hit.collider != null)
            {
                // On the first step targetDirection is still the aim direction; from then on it is
                // the player-to-target vector set just below, so the half-width offset shifts
                // accordingly.
                targetPosition = (Vector2)hit.transform.position + targetRelativeDirection - targetDirection.normalized * hookSprite.size.x / 2;
                targetDirection = targetPosition - new Vector2(transform.position.x, transform.position.y);

                // Inside FixedUpdate Time.deltaTime is the fixed step, so the rope shortens
                // grappleSpeed units per second.
                distanceJoint.distance -= grappleSpeed * Time.deltaTime;

                line.SetPosition(0, transform.position);
                line.SetPosition(1, targetPosition);
                distanceJoint.connectedAnchor = targetPosition;
                hookSprite.transform.position = targetPosition;
                // Arrival test on squared distance; a Boost-tagged target then adds
                // grappleBoostForce along the final approach direction.
                if (targetDirection.sqrMagnitude < platformDetectionRadius)
                {
                    StopGrapple();
                    if (hitObject.CompareTag("Boost"))
                    {
                        rb.AddForce(targetDirection.normalized * grappleBoostForce);
                    }

                }
                if ((new Vector2(transform.position.x, transform.position.y) - targetPosition).magnitude > player.MaxGrappleDistance * 2f)
                {
                    StopGrapple();

                }

                if (targetPosition.x > transform.position.x)
                {
                    sR.flipX = true;
                }
                else
                {
                    sR.flipX = false;
                }
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerAttack") && !player.respawn) 
                {
                    animator.Play("PlayerGrapple");
                }
            }
            else
            {
                StopGrapple();
            }


        }

        // failCount rises 0.1 per physics step, so the hook slides from the miss point back to the
        // player over about ten steps, then aiming resumes.
        if(grappleFail) {
            failCount += 0.1f;
            hookSprite.transform.position = Vector2.Lerp(targetPosition, new Vector2(transform.position.x, transform.position.y), failCount);
            line.SetPosition(0, transform.position);
            line.SetPosition(1, hookSprite.transform.position);
            if(failCount >= 1f) 
            {
                aimCursor.SetActive(showAim);
                highlight.enabled = false;
                hookSprite.enabled = false;
                line.enabled = false;
                failCount = 0;
                grappleFail = false;
            }
        }
    }

    /// <summary>
    /// Ends a pull. Only if a pull was active does it restore speed and, unless the target is
    /// tagged NullZip or Boost, set upward velocity force/10 (20 for force 200) with gravity scale
    /// 2; joint, rope, hook, collider and cursor are reset in every case. An enemy hit then plays
    /// JellyfishDeath if the enemy has a Flying component, FishDeath otherwise, and disables its
    /// collider.
    /// </summary>
    public void StopGrapple()
    {
        if (player.grappling)
        {
            if (hitObject != null)
            {
                if (!hitObject.CompareTag("NullZip") && !hitObject.CompareTag("Boost"))
                {
                    rb.velocity = Vector2.up * force / 10f;
                    rb.gravityScale = 2f;
                }
            }
            else 
            {
                rb.velocity = Vector2.up * force / 10f;
                rb.gravityScale = 2f;
            }
            player.speed = originalSpeed;
        }
        player.grappling = false;
        playerCollider.enabled = true;
        distanceJoint.enabled = false;
        line.enabled = false;
        hookSprite.enabled = false;
        aimCursor.SetActive(showAim);

        if (enemyHit)
        {
            if (hitObject != null)
            {
                if(hitObject.GetComponent<Flying>() != null) 
                {
                    hitObject.GetComponent<Animator>().Play("JellyfishDeath");
                } else {
                    hitObject.GetComponent<Animator>().Play("FishDeath");
                }
                hitObject.GetComponent<Collider2D>().enabled = false;
                animator.Play("PlayerAttack");
                audioManager.PlayAudio("EnemyDeath");
            }
            enemyHit = false;
            
        }
    }
    /// <summary>
    /// Detaches the hook from any state. Releasing a swing outside respawn multiplies velocity by
    /// swingBoostMultiplier, e.g. 1.5 turns 10 into 15; releasing while down is held restores
    /// FallingGravity in place of the scale of 10. It also clears hitObject and enemyHit, so no
    /// enemy death follows.
    /// </summary>
    private void OnSwingRelease()
    {
        if (player.swinging && !player.respawn)
        {
            rb.velocity *= swingBoostMultiplier;
        }
        if (player.swinging && Input.GetKey(downKey))
        {
            rb.gravityScale = player.FallingGravity;
        }
        player.speed = originalSpeed;
        playerCollider.enabled = true;
        distanceJoint.enabled = false;
        line.enabled = false;
        hookSprite.enabled = false;
        aimCursor.SetActive(showAim);

        player.swinging = false;
        player.grappling = false;
        enemyHit = false;
        hitObject = null;
    }

    /// <summary>
    /// Shows a miss: the hook is drawn at full MaxGrappleDistance along the aim line with the rope
    /// to it, and grappleFail hands the reel-back to FixedUpdate.
    /// </summary>
    private void OnMissedClick() 
    {
        targetPosition = (Vector2)transform.position + targetDirection.normalized * player.MaxGrappleDistance;
        Vector2 newtargetDirection = targetPosition - new Vector2(transform.position.x, transform.position.y);
        float angle = Mathf.Atan2(newtargetDirection.y, newtargetDirection.x) * Mathf.Rad2Deg - 90f;

        hookSprite.transform.position = targetPosition;
        hookSprite.transform.eulerAngles = Vector3.forward * angle;
        hookSprite.enabled = true;
        line.SetPosition(0, transform.position);
        line.SetPosition(1, targetPosition);
        line.enabled = true;
        line.colorGradient = lineGradient;
        aimCursor.SetActive(false);
        highlight.enabled = false;

        grappleFail = true;
        failCount = 0;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        // The square root matches the distance at which a pull stops, since the arrival test uses
        // squared distance.
        Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(platformDetectionRadius));
    }
}
