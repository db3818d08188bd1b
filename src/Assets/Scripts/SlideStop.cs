/*
 * Breaks this object loose when the player hits it hard enough: a player collision faster than
 * deathForce disables this and the top part's colliders, frees the rigidbody, flings and spins it,
 * and ends the player's slide.
 */
using System;
using UnityEngine;

public class SlideStop : MonoBehaviour
{
    public PlayerData playerInstance;
    public GameObject topPart;
    public float deathForce;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if(collision.gameObject.CompareTag("Player")) {
            // The unit direction's x below 0.2 covers players to the left or almost straight above
            // or below.
            if(collision.relativeVelocity.magnitude > deathForce && Vector3.Normalize(collision.transform.position - transform.position).x < 0.2f) {
                gameObject.GetComponent<Collider2D>().enabled = false;
                topPart.GetComponent<Collider2D>().enabled = false;

                gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                gameObject.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2((UnityEngine.Random.Range(0f, 1f)), 1f) * 500f);
                gameObject.GetComponent<Rigidbody2D>().AddTorque(500f);

                playerInstance.sliding = false;
            }
        }
    }
}
