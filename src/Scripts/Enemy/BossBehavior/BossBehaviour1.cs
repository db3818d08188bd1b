/*
 * Drives the first boss phase. Each frame it sets the rigidbody's velocity along its own negative
 * right axis, using a speed picked from the distance to the object tagged Player. Once cooldown
 * seconds pass, it switches to a charge that winds up and then runs at a fixed high speed. If the
 * player gets more than 30 units ahead on x, the boss is snapped 30 units to the player's right
 * and the charge is re-armed. Off halts everything; BossStart calls it before disabling this
 * component.
 */
using UnityEngine;

public class BossBehaviour1 : MonoBehaviour
{
    public float cooldown;
    public float lowSpd;
    public float midSpd;
    public float farSpd;
    public float windSpd;

    int stepCounter = 1;

    bool attack;
    bool chase;
    float timer;
    float speed;

    Vector3 playerPosA;
    Vector3 playerPosB;

    GameObject player;
    Transform playerPos;
    Rigidbody2D playerRb;
    Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerPos = player.transform;
        playerRb = player.GetComponent<Rigidbody2D>();
        rb = gameObject.GetComponent<Rigidbody2D>();

        attack = false;
        chase = true;
        // The first charge begins cooldown seconds after Start; with cooldown 5 at time 0, the
        // wind-up runs from 5 to 7 and full charge speed starts after 7.
        timer = Time.time + cooldown;
    }

    void FixedUpdate()
    {
        // Odd and even fixed steps alternate which field gets the newest player position, so
        // playerPosA and playerPosB always hold the last two samples.
        if(stepCounter % 2 == 1)
        {
            playerPosA = playerPos.position;
        }
        else if (stepCounter % 2 == 0)
        {
            playerPosB = playerPos.position;
        }
        ++stepCounter;
    }




    // Update is called once per frame
    void Update()
    {
        if (chase)
        {

            // Cancelling attack and pushing the timer forward here is what ends a charge, because
            // ChargeAttack itself never clears attack.
            if (playerPos.position.x - transform.position.x > 30)
            {
                attack = false;
                timer = Time.time + cooldown;
                rb.velocity = Vector3.zero;
                transform.position = new Vector3(playerPos.position.x + 30, transform.position.y, transform.position.z);
            }

            // While attack is true, the distance bands are skipped so ChargeAttack's speed holds;
            // otherwise a distance of 20, for example, gives midSpd.
            if (!attack)
            {
                if (DistanceCheck() < 15)
                {
                    speed = lowSpd;
                }
                else if (DistanceCheck() <= 30)
                {
                    speed = midSpd;
                }
                else if (DistanceCheck() > 30)
                {
                    speed = farSpd;
                }

            }
            Chase();
            // After the timer passes, ChargeAttack runs every frame until the reposition above or
            // Off resets attack and the timer.
            if (Time.time > timer)
            {
                ChargeAttack();
            }

        }
    }

    void Chase()
    {
        // speed is scaled by the frame time, and the direction follows the boss's current rotation
        // rather than the player's position.
        rb.velocity = -transform.right * speed * Time.deltaTime;
    }

    Vector3 KeepUp()
    {
        if (stepCounter % 2 == 1)
        {
            return playerPosB - playerPosA;
        }
        return playerPosA - playerPosB;
    }

    void ChargeAttack()
    {
        attack = true;
        // At exactly timer + 2 neither branch matches, and speed keeps its previous value for that
        // frame.
        if (Time.time < timer + 2)
        {
            speed = windSpd;
        }
        else if (Time.time > timer + 2)
        {
            speed = 2500f;
        }
    }

    float DistanceCheck()
    {
        return Vector3.Distance(playerPos.position, transform.position);
    }

    bool CheckPlayerInfront()
    {
        if (playerPos.position.x - transform.position.x < 0)
        {
            return true;
        }
        return false;
    }

    Vector3 FindAcc()
    {
        Vector3 acceleration;
        
        if(stepCounter % 2 == 1)
        {
            acceleration = (playerPosB - playerPosA) / Time.fixedDeltaTime;
        }
        else
        {
            acceleration = (playerPosA - playerPosB) / Time.fixedDeltaTime;
        }

        if(acceleration == new Vector3(0, 0, 0)) return new Vector3(1, 1, 1);
        return acceleration;
    }

    bool GonePass()
    {
        if (playerPos.position.x - transform.position.x < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stopping chase makes Update do nothing; the timer is re-armed so a later restart begins with
    /// a full cooldown.
    /// </summary>
    public void Off()
    {
        chase = false;
        attack = false;
        rb.velocity = Vector3.zero;
        timer = Time.time + cooldown;
    }
}
