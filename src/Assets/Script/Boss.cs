using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Boss of the game that moves to player's position and attempts to sink the car.
/// </summary>
public class Boss : MonoBehaviour
{
    /// <value> Holds data of player. </value>
    GameObject player;
    /// <value> Holds data of camera. </value>
    CameraFeedBacks cam;
    /// <value> Rigidbody of boss. </value>
    Rigidbody2D rb;
    /// <value> SpriteRenderer of boss. </value>
    SpriteRenderer sr;
    /// <value> LineRenderer of boss. </value>
    LineRenderer lr;
    /// <value> Health bar managed by UI. </value>
    public HealthBar healthBar;
    /// <value> Direction of attack. </value>
    Vector2 atkDirection;
    /// <value> Position of boss when attack. </value>
    Vector3 atkPos;
    /// <value> Counter to see how many times the boss has chased consecutively. Reset by 4. </value>
    int chaseCount;
    /// <value> Bool whether boss is attacking or not. </value>
    public bool atk;
    /// <value> Bool whether boss is charging or not. </value>
    bool charge;
    /// <value> Bool whether boss is stopping. </value>
    bool stop;
    /// <value> Bool whether boss is chasing. </value>
    bool chase;
    /// <value> Bool whether camera has started its sequence yet. </value>
    bool chargeFB;
    /// <value> Bool whether boss is dead. </value>
    bool dead;
    /// <value> Timer for entrance. </value>
    float entranceTimer;
    /// <value> Timer for floating cycle. </value>
    float floatTimer;
    /// <value> Timer for attack. </value>
    float atkTimer;
    /// <value> Timer for charge. </value>
    float chargeTimer;
    /// <value> Timer for decision making. </value>
    float decisionTimer;
    /// <value> Navigation speed. </value>
    float spd;
    /// <value> Reference to wall for knockback. </value>
    public Transform wall;
    /// <value> Reference to event script to note progression of game. </value>
    public BossEvent be;
    /// <value> Animator of boss. </value>
    public Animator ani;
    /// <value> Boundaries that the boss is not allowed to pass through. </value>
    public Vector2 maxBounds, minBounds;
    /// <value> Display position. </value>
    public Vector2 introPos;
    /// <value> CDs of each event. </value>
    public float decisionCD, atkCD, chargeCD, floatCD, entrancePos;
    /// <value> Various forces applied for movement. </value>
    public Vector2 entranceForce, floatForce;
    /// <value> Attack force that the boss applies to knock itself off track. </value>
    public float atkForce, maxSpd, acceleration, knockForce;
    /// <value> Force to knock player off (heavy). </value>
    public int knockbackForce;
    /// <value> The actual Boss that is used for various tasks. As you can see, he only has 3 lives. </value>
    int health = 3;
    /// <value> Bool whether the boss is in entrance state, don't want to base it on time in case of tiny fps. </value>
    bool entrance = true;
    /// <value> Bool whether the boss should rotate or not. </value>
    bool direction = true;

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        lr = gameObject.GetComponent<LineRenderer>();
        player = GameObject.FindGameObjectWithTag("Player");
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraFeedBacks>();
        // Starts with the same scale WhereToFace sets when the player is to the right.
        this.transform.localScale = new Vector2(-1, 1);
        entranceTimer = Time.time + 3;
        floatTimer = Time.time + floatCD;
        // After a one-second wait the sprite fades to its resting alpha of 0.55; attacks fade it
        // back to 1.
        this.StartCoroutine(IntroCharge());
    }

    // Update is called once per frame
    void Update()
    {
        // Once dead, all behaviour stops here and the BossEvent dialogue takes over.
        if (!dead)
        {
            EntranceSeq();
            if (direction) WhereToFace();

            // No decisions are taken until StartBehaviour ends the entrance. Each decision also
            // halts the boss first.
            if (!entrance && Time.time > decisionTimer)
            {
                StopSeq();
                // Random.Range with ints excludes the maximum, so i is 0 to 9: 0 to 6 chases
                // (70%), 7 to 9 attacks (30%).
                int i = Random.Range(0,10);
                // Four chases in a row force an attack. The delay covers charge and attack time,
                // so the next decision comes decisionCD after the dash ends.
                if (chaseCount == 4)
                {
                    chaseCount = 0;
                    stop = true;
                    chase = false;
                    atk = true;
                    decisionTimer = Time.time + decisionCD + atkCD + chargeCD;
                }
                else if (i < 7) // 70%
                {
                    chaseCount++;
                    chase = true;
                    decisionTimer = Time.time + decisionCD;
                }
                else if (i < 10) // 30%
                {
                    chaseCount = 0;
                    stop = true;
                    chase = false;
                    atk = true;
                    decisionTimer = Time.time + decisionCD + atkCD + chargeCD;
                }
            }

            // The order of these blocks matters: chasing clears stop, and attacking clears both
            // chase and stop in the same frame.
            if (chase)
            {
                stop = false;
                lr.enabled = false;
                ChaseSeq();
            }
            if (stop)
            {
                lr.enabled = false;
                StopSeq();
            }
            if (atk)
            {
                chase = false;
                stop = false;
                // Recorded on every attack frame, so KnockBack pushes away from the last position
                // before the dash ended.
                atkPos = this.transform.position;

                // Runs once per attack, since charge stays true until ChargeOff. It locks the aim,
                // shows the aim line and starts both timers.
                if (!charge)
                {
                    this.StartCoroutine(FadeIn());
                    atkDirection = WhereIsPlayer();
                    direction = false;
                    lr.enabled = true;
                    lr.SetPosition(0, this.transform.position);
                    lr.SetPosition(1, this.transform.position + new Vector3(atkDirection.x, atkDirection.y, this.transform.position.z) * 44);
                    chargeTimer = Time.time + chargeCD;
                    // Example: with chargeCD 2 and atkCD 1, the dash starts 2 s after aiming and
                    // ends 1 s later unless a wall is hit first.
                    atkTimer = Time.time + atkCD + chargeCD;
                    charge = true;
                }

                AtkSeq();
            }
        }
    }

    /// <summary>
    /// Destroying parked cars, making player fall with knockback.
    /// </summary>
    /// <param name="collision">Collider2D of objects.</param>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Destructables")
        {
            collision.GetComponent<ParkedCar>().BossDestroy();
        }
        if (collision.transform.tag == "Player")
        {
            collision.gameObject.GetComponent<KnockB>().KnockBack(this.transform);
        }
        // A wall hit counts only during an attack and while alive. With health 3, the first two
        // hits bounce the boss back and the third kills it.
        if (collision.transform.tag == "SolidWall" && atk && !dead)
        {
            if (health > 1)
            {
                health--;
                collision.GetComponent<Wall>().Hit();
                ChargeOff();
                // Applied after ChargeOff has zeroed the velocity, so the push starts from rest.
                rb.AddForce(-atkDirection.normalized * 1000);
                cam.WeakFB();
            }
            else
            {
                collision.GetComponent<Wall>().Hit();
                // Setting bossInText makes BossEvent pause time and run the closing dialogue.
                dead = true; be.bossInText = true; rb.velocity = Vector2.zero;
            }
           
            
            cam.WallSound();
            // Runs on every counted hit, the killing one included, so the bar drops 3, 2, 1, 0 in
            // step.
            healthBar.Damaged();
        }
    }

    void ChargeOff()
    {
        ani.Play("Angler Chase");
        atk = false;
        charge = false;
        direction = true;
        chargeFB = false;
        // Zeroes velocity before KnockBack and the caller add their forces.
        rb.velocity -= rb.velocity;
        StartCoroutine(KnockBack());
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Entrance sequence, can be overrided by chargeoff routines. Check entrance boolean to end.
    /// </summary>
    void EntranceSeq()
    {
        if (entrance)
        {
            // Pushes right until entrancePos, then pins the boss at introPos every frame, with
            // stop set, until StartBehaviour ends the entrance.
            if (this.transform.position.x < entrancePos)
            {
                rb.AddForce(entranceForce);
            }
            else if (this.transform.position.x >= entrancePos)
            {
                stop = true;
                this.transform.position = introPos;
            }
        }
    }

    /// <summary>
    /// Off the entrance sequence.
    /// </summary>
    public void StartBehaviour()
    {
        entrance = false;
        decisionTimer = Time.time + decisionCD;
    }

    /// <summary>
    /// Chasing sequence.
    /// </summary>
    void ChaseSeq()
    {
        // The force is scaled by Time.deltaTime, so acceleration is per second.
        rb.AddForce(WhereIsPlayer().normalized * acceleration * Time.deltaTime);

        // Clamping moves the transform but leaves the velocity as it is.
        if (this.transform.position.x > maxBounds.x)
        {
            this.transform.position = new Vector3(maxBounds.x, this.transform.position.y, this.transform.position.z);
        }
        if (this.transform.position.x < minBounds.x)
        {
            this.transform.position = new Vector3(minBounds.x, this.transform.position.y, this.transform.position.z);
        }
        if (this.transform.position.y < minBounds.y)
        {
            this.transform.position = new Vector3(this.transform.position.x, minBounds.y, this.transform.position.z);
        }
        if (this.transform.position.y > maxBounds.y)
        {
            this.transform.position = new Vector3(this.transform.position.x, maxBounds.y, this.transform.position.z);
        }
    }

    /// <summary>
    /// Stop H3h3hhh3hhh3!
    /// </summary>
    void StopSeq()
    {
        rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// You need to protect the car at all cost.
    /// </summary>
    void AtkSeq()
    {
        // The camera charge cue fires once per attack, one second before the dash. chargeFB is
        // cleared only in ChargeOff.
        if (Time.time >= chargeTimer- 1 && !chargeFB)
        {
            chargeFB = true;
            cam.ChargeSeq();
        }
        if (Time.time >= chargeTimer)
        {
            ani.Play("Angler Charge");
            direction = false;
            lr.enabled = false;
            if (!stop)
            {
                rb.AddForce(atkDirection * atkForce * Time.deltaTime);
            }
            // Ends a dash that missed every wall once atkTimer passes.
            if (Time.time >= atkTimer && atk)
            {
                ChargeOff();
            }
        }
        if (this.transform.position.x > maxBounds.x)
        {
            this.transform.position = new Vector3(maxBounds.x, this.transform.position.y, this.transform.position.z);
        }
        if (this.transform.position.x < minBounds.x)
        {
            this.transform.position = new Vector3(minBounds.x, this.transform.position.y, this.transform.position.z);
        }
        if (this.transform.position.y < minBounds.y)
        {
            this.transform.position = new Vector3(this.transform.position.x, minBounds.y, this.transform.position.z);
        }
        if (this.transform.position.y > maxBounds.y)
        {
            this.transform.position = new Vector3(this.transform.position.x, maxBounds.y, this.transform.position.z);
        }
    }

    /// <summary>
    /// For rotation, of course.
    /// </summary>
    void WhereToFace()
    {
        // The rotation in WhereIsPlayer turns the sprite past 90 degrees when the player is to the
        // left. Flipping y keeps it from showing upside down.
        if (WhereIsPlayer().x > 0)
        {
            this.transform.localScale = new Vector2(-1, 1);
        }
        else
        {
            this.transform.localScale = new Vector2(-1, -1);
        }
    }

    /// <summary>
    /// Update rotation of boss towards player. Normalized everything, can potentially adjust towards general point. Hence return vec2 for easier applied force.
    /// </summary>
    /// <returns> Direction in which boss is facing. </returns>
    Vector2 WhereIsPlayer()
    {
        Vector2 direction = player.transform.position - this.transform.position;
        float dist = direction.magnitude;
        // When the boss and player positions coincide, dist is 0 and every component becomes NaN.
        Vector2 normDir = direction / dist;

        if (!entrance)
        {
            // Slerp with t of 1 returns the target, so facing snaps instead of turning. It is
            // skipped during the entrance.
            Quaternion target = Quaternion.AngleAxis((Mathf.Atan2(normDir.y, normDir.x) * Mathf.Rad2Deg), Vector3.forward);
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, target, 1);
        }

        return normDir;
    }

    /// <summary>
    /// Floating cycle is overrided when it goes into attack, but otherwise it will float as a gimmick to make players aware its unique movement.
    /// </summary>
    void Floating()
    {
        if (Time.time > floatTimer)
        {
            floatTimer = Time.time + floatCD;
            if (rb.mass == 3) rb.mass = 5;
            else rb.mass = 3;
        }
        else
        {
            rb.AddForce(floatForce * Time.deltaTime);
        }
    }

    /// <summary>
    /// Knockback the boss a little bit.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator KnockBack()
    {
        // Pushes along the line from the wall to the last attack position. 0.3 s later, stop
        // zeroes velocity each frame until the next chase.
        Vector2 relPos = atkPos - wall.position;
        rb.AddForce(relPos.normalized * knockForce);
        yield return new WaitForSeconds(0.3f);
        stop = true;
    }
    /// <summary>
    /// Return to normal alpha value.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator FadeOut()
    {
        float duration = 0;
        while (duration < 1)
        {
            // Scaled by timeScale, so the fade freezes while dialogue sets it to 0. At 0.03 per
            // frame it takes about 34 frames.
            duration += Time.timeScale * 0.03f;
            // Lerps from the current colour each frame, so alpha eases toward the target.
            sr.color = Vector4.Lerp(sr.color, new Vector4(sr.color.r, sr.color.g, sr.color.b, 0.55f), duration);
            yield return null;
        }
    }
    /// <summary>
    /// Make yourself more visible (charge up effect).
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator FadeIn()
    {
        float duration = 0;
        while (duration < 1)
        {
            duration += Time.timeScale * 0.03f;
            sr.color = Vector4.Lerp(sr.color, new Vector4(sr.color.r, sr.color.g, sr.color.b, 1), duration);
            yield return null;
        }
    }
    /// <summary>
    /// Introduce charge up.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator IntroCharge()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(FadeOut());
    }
    /// <summary>
    /// Used for Target Indicator.
    /// </summary>
    /// <returns> Bool of boss's entrance state. </returns>
    public bool CheckEntrance()
    {
        return entrance;
    }
}
