/*
 * Checks the ground under the body each frame and, on a slope of 20 degrees or more, pushes the
 * body downhill with a speed that grows up to maxSpd. While sliding, it raises the sliding
 * camera's priority, sets playerInstance.sliding, swaps in its own jump force, and plays the
 * particles and the slide animation. Off a slope it undoes these and restores JumpForce from
 * playerData. With no sliding camera assigned, it only restores JumpForce.
 */
using Cinemachine;
using UnityEngine;

public class SlideYL : MonoBehaviour
{
    public float speedMultiplyer;
    public float acceleration;
    private Rigidbody2D body;
    public float jumpForce;
    public float raycastDist;
    public Vector2 offsetRay;
    public PlayerData playerInstance;
    public PlayerData playerData;
    public CinemachineVirtualCamera slidingCam;
    private float spd, angle;
    private Animator animator;
    public float maxSpd;
    public LayerMask layerMask;
    private ParticleSystem pS;

    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        pS = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (slidingCam != null)
        {
            RaycastHit2D[] hit = new RaycastHit2D[3];
            // Needs more than one hit and reads hit[1], so the first hit is skipped; with fewer
            // hits the slide is cancelled, and since hit[1] is empty the reset branch below also
            // runs.
            if (Physics2D.RaycastNonAlloc((Vector2) transform.position + offsetRay, -Vector2.up, hit, raycastDist,
                    layerMask) > 1)
            {
                // Angle comes from the surface normal: a flat floor with normal (0, 1) gives 0
                // degrees, and a normal of (0.5, 0.866) gives 30.
                angle = Mathf.Abs(Mathf.Atan2(hit[1].normal.x, hit[1].normal.y) * Mathf.Rad2Deg);
            }
            else
            {
                slidingCam.Priority = 1;
                playerInstance.sliding = false;
                playerInstance.JumpForce = playerData.JumpForce;
            }

            // Speed grows by acceleration per second until it reaches maxSpd, after which the next
            // branch holds it there.
            if (angle >= 20 && hit[1].collider != null && spd < maxSpd)
            {
                // Downhill direction along the surface: normal (0.5, 0.866) gives (0.866, -0.5)
                // and normal (-0.5, 0.866) gives (-0.866, -0.5), so it always points down the
                // slope.
                Vector2 dir = new Vector2(Mathf.Sign(hit[1].normal.x) * hit[1].normal.y,
                    -(Mathf.Sign(hit[1].normal.x) * hit[1].normal.x));
                spd += acceleration * Time.deltaTime;
                body.AddForce(dir * spd * Time.deltaTime);
                slidingCam.Priority = 11;
                playerInstance.sliding = true;
                playerInstance.JumpForce = jumpForce;
                pS.Play();
                if (!playerInstance.jumping)
                {
                    animator.Play("PlayerSlide");
                }
            }
            else if (angle >= 20 && hit[1].collider != null && spd >= maxSpd)
            {
                Vector2 dir = new Vector2(Mathf.Sign(hit[1].normal.x) * hit[1].normal.y,
                    -(Mathf.Sign(hit[1].normal.x) * hit[1].normal.x));
                spd = maxSpd;
                body.AddForce(dir * spd * Time.deltaTime);
                slidingCam.Priority = 11;
                playerInstance.sliding = true;
                playerInstance.JumpForce = jumpForce;
                pS.Play();
                if (!playerInstance.jumping)
                {
                    animator.Play("PlayerSlide");
                }
            }
            else
            {
                // Leaving the slope resets speed, so the next slide starts from zero.
                spd = 0;
                slidingCam.Priority = 1;
                playerInstance.sliding = false;
                playerInstance.JumpForce = playerData.JumpForce;
                pS.Stop();
            }
        }
        else
        {
            playerInstance.JumpForce = playerData.JumpForce;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere((Vector2) transform.position + offsetRay, 0.2f);
        Gizmos.DrawRay((Vector2) transform.position + offsetRay, new Vector2(0, -raycastDist));
    }
}
