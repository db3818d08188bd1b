using UnityEngine;

/// <summary>
/// This script controls this parked cars, 2 main handling events: destroyed by player and destroyed by boss.
/// </summary>
public class ParkedCar : MonoBehaviour
{
    /// <value> Speed required to be destroyed. </value>
    public float deathForce;
    /// <value> Car crash audio data. </value>
    public AudioSource crash;
    /// <value> Bool whether player should be knocked back. </value>
    public bool knockBack;
    // Destructed values
    public bool sound = true;

    /// <summary>
    /// Assign the right collider falling direction.
    /// </summary>
    /// <param name="collision">1st collision point of player</param>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Only a player impact faster than deathForce, in relative speed, breaks the car.
            if (collision.relativeVelocity.magnitude > deathForce)
            {
                Vector3 dir = Vector3.Normalize(collision.transform.position - this.transform.position);
                // A player to the left launches the car with force 1000 and a random x from 0 to
                // 1. To the right it is 500 with x from -1 to 0. Both are in the car's local axes.
                if (dir.x < 0)
                {
                    if(sound) crash.Play();
                    // Disabling the collider keeps one crash from triggering again while the car
                    // falls.
                    gameObject.GetComponent<Collider2D>().enabled = false;
                    this.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    this.gameObject.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(Random.Range(0.0f, 1.0f),1) * 1000);
                    this.gameObject.GetComponent<Rigidbody2D>().AddTorque(500);
                    Destroy(this.gameObject, 5);
                }
                // If dir.x is exactly 0 neither branch runs, yet the knockback below still
                // applies.
                if(dir.x > 0)
                {
                    if (sound) crash.Play();
                    gameObject.GetComponent<Collider2D>().enabled = false;
                    this.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    this.gameObject.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(Random.Range(0.0f, -1.0f), 1) * 500);
                    this.gameObject.GetComponent<Rigidbody2D>().AddTorque(500);
                    Destroy(this.gameObject, 5);
                }

                if (knockBack)
                {
                    // Needs a KnockBack component whenever knockBack is set.
                    this.gameObject.GetComponent<KnockBack>().Knock(collision);
                }
            }
        }
    }

    /// <summary>
    /// Assign collider falling direction via boss.
    /// </summary>
    public void BossDestroy()
    {
        if (crash != null && sound) crash.Play();
        this.GetComponent<Collider2D>().enabled = false;
        this.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        // Both components fall between 0.5 and 1, so the boss always throws the car into its local
        // up-right quadrant.
        this.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(Random.Range(0.5f, 1.0f), Random.Range(0.5f, 1.0f)) * 500);
        this.GetComponent<Rigidbody2D>().AddTorque(500);
        Destroy(this.gameObject, 5);
    }
}
