using UnityEngine;

/// <summary>
/// This script controls the car's movement.
/// </summary>
public class CartScript : MonoBehaviour
{
    /// <value> Car's rigidbody. </value>
    Rigidbody2D rb;
    /// <value> Train controller that handles its respective cars. </value>
    TrainController controller;
    /// <value> Speed of the car. </value>
    float speed;
    /// <value> Bool whether if car is forward or not.</value>
    bool direction;
    /// <value> Bool whether car is moving. </value>
    bool move;
    /// <value> Bool whether player has died or not to stop movement. </value>
    bool stop;
    /// <value> Deteministic value to base whether player has died after. </value>
    float deadZone;
    /// <value> Speed limit and rates of speeding up and slowing down. </value>
    public float maxSpd, acceleration, deceleration;

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<TrainController>();
        direction = true;
    }

    // Update is called once per frame
    void Update()
    {
        // A deadZone of 0 counts as unset. Once stop is set the check is skipped, so the fall runs
        // only once.
        if (deadZone != 0 && !stop)
        {
            if (this.transform.position.x >= deadZone)
            {
                KnightFallProtocol();
            }
        }

        if (move)
        {
            // Speed may overshoot maxSpd by up to one acceleration step.
            if (speed < maxSpd) speed += acceleration * Time.deltaTime;
        }
        else
        {
            // Speed can dip below 0 for one frame before being zeroed, which briefly reverses the
            // car.
            if (speed > 0) speed -= deceleration * Time.deltaTime;
            else speed = 0;
        }

        if (!stop) Run();
    }

    /// <summary>
    /// This controls the car's speed.
    /// </summary>
    void Run()
    {
        // Velocity is speed times deltaTime: a speed of 600 at 60 fps gives 10 units per second.
        if(direction) rb.velocity = this.transform.right * speed * Time.deltaTime;
        else rb.velocity = -this.transform.right * speed * Time.deltaTime;
    }

    /// <summary>
    /// Externally to start the car.
    /// </summary>
    public void StartMoving()
    {
        move = true;
    }

    /// <summary>
    /// Externally to stop the car.
    /// </summary>
    public void StopMoving()
    {
        move = false;
    }

    /// <summary>
    /// Reverse direction, not needed as of now.
    /// </summary>
    public void Left()
    {
        direction = false;
    }

    /// <summary>
    /// Reverse direction, not needed as of now.
    /// </summary>
    public void Right()
    {
        direction = true;
    }

    /// <summary>
    /// Get data on the car's speed.
    /// </summary>
    /// <returns>Car's speed.</returns>
    public float CheckSpeed()
    {
        return speed;
    }

    /// <summary>
    /// Assign the death position.
    /// </summary>
    /// <param name="num">Death position on the x axis.</param>
    public void DeadZone(float num)
    {
        deadZone = num;
    }

    /// <summary>
    /// Start the death sequence. Reminds me of a Gear Solid game.
    /// </summary>
    public void KnightFallProtocol()
    {
        // stop halts Run and the dead-zone check. Freeing the constraints lets the torque tip the
        // car before it is destroyed after 4 s.
        stop = true;
        rb.constraints = RigidbodyConstraints2D.None;
        rb.AddTorque(-200);
        Destroy(this.gameObject,4);
    } 
}
