/*
 * Drives the second boss phase. While chase is on, it steers the rigidbody straight toward the
 * Player at a speed chosen from the distance between them. After cooldown seconds it arms an
 * attack; once the player is within 25 units, a coroutine locks the current direction, waits, then
 * charges along that line. When the charge ends, the cooldown timer is restarted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBehaviour2 : MonoBehaviour
{
    public float lowSpd;
    public float midSpd;
    public float topSpd;
    public float chargeSpd;
    public float cooldown;

    GameObject player;
    Transform playerPos;
    Rigidbody2D playerRb;
    Rigidbody2D rb;

    bool chase;
    bool attack;
    float followSpeed;
    float timer;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerPos = player.transform;
        playerRb = player.GetComponent<Rigidbody2D>();
        rb = gameObject.GetComponent<Rigidbody2D>();
        chase = true;
        timer = Time.time + cooldown;

    }

    // Update is called once per frame
    void Update()
    {
        if(chase)
        {
            // Below 30 units lowSpd is used and below 100 topSpd; at 100 or more, followSpeed
            // keeps whatever value it last had.
            if(DistanceCheck() < 30)
            {
                followSpeed = lowSpd;
            }
            else if(DistanceCheck() < 30)
            {
                followSpeed = midSpd;
            }
            else if(DistanceCheck() < 100)
            {
                followSpeed = topSpd;
            }
            Follow();
            
            // attack here only means the attack is armed; it fires the first frame the player is
            // within 25 units.
            if(DistanceCheck() <= 25 && attack)
            {
                attack = false;
                // MaxValue stops the block below from re-arming attack while AtkSeq runs; AtkSeq
                // sets a real time again when it finishes.
                timer = float.MaxValue;
                StartCoroutine(AtkSeq());
            }

            if(!attack)
            {
                if(Time.time >= timer)
                {
                    attack = true;
                }
            }
        }
    }

    Vector3 Direction()
    {
        return Vector3.Normalize(playerPos.position - transform.position);
    }

    float DistanceCheck()
    {
        return Vector3.Distance(playerPos.position, transform.position);
    }

    void Follow()
    {
        rb.velocity = Direction() * followSpeed * Time.deltaTime;
    }

    void Charge(Vector3 Line)
    {
        rb.velocity = Line * chargeSpd * Time.deltaTime;
    }

    bool CheckFront()
    {
        if(playerPos.position.x < transform.position.x)
        {
            return true;
        }
        return false;
    }

    public void Off()
    {
        chase = false;
        rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// The direction is captured once, before the 1.5-second wind-up, so the charge follows where
    /// the player was rather than tracking them.
    /// </summary>
    IEnumerator AtkSeq()
    {
        float oriMidSpd = midSpd;

        Vector3 direction = Direction();

        yield return new WaitForSeconds(1.5f);
        
        // Follow still runs in Update every frame, but coroutines resume after Update, so Charge's
        // velocity is the one left in place; the charge lasts until the player is 40 units or more
        // away.
        while(DistanceCheck() < 40)
        {
            Charge(direction);
            yield return null;
        }

        midSpd = oriMidSpd;
        timer = Time.time + cooldown;
    }
}
