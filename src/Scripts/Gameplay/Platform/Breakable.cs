using UnityEngine;

public class Breakable : MonoBehaviour
{
    public float deathForce;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// deathForce is compared against relative collision speed, not force.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.relativeVelocity.magnitude > deathForce)
        {
            Destroy(gameObject);
        }
    }
}
