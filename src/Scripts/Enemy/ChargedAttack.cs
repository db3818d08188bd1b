/*
 * Gives an enemy a charge attack that is coordinated through the shared BasicEnemyData flags. When
 * the enemy is triggered and idle, Update starts the charge timer, sets attacking and plays the
 * wind-up. Charge, called from outside, pushes the body toward the target. FixedUpdate ends the
 * charge once the enemy has moved away from its start and slowed down, then starts the cooldown
 * timer. Cooldown clears the cooldown flag so the cycle can repeat. Animation changes are skipped
 * while the FishDeath state plays.
 */
using UnityEngine;

public class ChargedAttack : MonoBehaviour
{
    public GameObject target;
    public BasicEnemyData data;
    public float chargeForce = 100;
    public AudioManager audioManager;

    Animator animator;

    bool charge;
    bool cooldown;

    Quaternion lookRotation;
    float angle;

    Rigidbody2D rb;

    Vector3 direction;
    Vector3 startPosition;

    Timer cooldownTimer;
    Timer chargeTimer;

    void Start()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();

        cooldownTimer = GetComponent<Timer>().GetTimer("Cooldown");
        chargeTimer = GetComponent<Timer>().GetTimer("Charge");
    }

    void Update()
    {
        // Setting attacking also freezes PointPatrol's movement, since both components read the
        // same asset.
        if (data.triggered && data.attacking == false && cooldown == false)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FishDeath"))
            {
                chargeTimer.StartTimer();
                data.attacking = true;
                animator.Play("FishCharge");
                audioManager.PlayAudio("FishCharge");
            }
        }
        // This block runs after the one above, so on the frame a charge starts attacking is
        // already true and FishCharge is not overridden.
        if (data.attacking == false || cooldown == true)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FishDeath"))
            {
                if (data.triggered)
                {
                    animator.Play("FishTriggered");
                }
                else
                {
                    animator.Play("FishPatrol");
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (charge)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, data.rotationSpeed);
            // The end check waits until the enemy is more than √3 ≈ 1.73 units from where Charge
            // began. It then compares squared velocity with speed × 4; with speed 4, the charge
            // ends when velocity drops below 4 units per second.
            if ((startPosition - transform.position).sqrMagnitude > 3)
            {
                if (rb.velocity.sqrMagnitude < data.speed * 4)
                {
                    cooldown = true;
                    charge = false;
                    data.attacking = false;
                    cooldownTimer.StartTimer();
                }
            }
        }
        else if (data.triggered || chargeTimer.IsRunning())
        {
            direction = (target.transform.position - transform.position).normalized;
            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, data.rotationSpeed);
        }
    }

    /// <summary>
    /// Records startPosition for the distance check in FixedUpdate; the force uses the direction at
    /// this moment.
    /// </summary>
    public void Charge()
    {
        direction = (target.transform.position - transform.position).normalized;
        startPosition = transform.position;
        rb.AddForce(direction * chargeForce);
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FishDeath"))
            animator.Play("FishAttack");
        audioManager.PlayAudio("FishAttack");
        charge = true;
    }

    /// <summary>
    /// Must be called from outside after the cooldown, or Update never starts another charge.
    /// </summary>
    public void Cooldown()
    {
        cooldown = false;
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

}
