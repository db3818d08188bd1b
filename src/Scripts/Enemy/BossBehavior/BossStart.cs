/*
 * Sequences the boss fight from the player's position on x, with everything gated on
 * playerInstance.saved. In stage one, the boss is made visible and solid with BossBehaviour1
 * enabled once the player reaches startPoint. When the boss reaches endPoint, it is halted there.
 * Once the player reaches startPoint2, the boss is moved to spawn2 and switched over to
 * BossBehaviour2. The s1 and s2 flags keep each stage from starting twice.
 */
using UnityEngine;

public class BossStart : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;
    public Transform startPoint2;
    public Transform spawn2;

    public PlayerData playerInstance;

    Rigidbody2D rb;
    BossBehaviour1 bb;
    BossBehaviour2 bb2;
    Collider2D col;
    SpriteRenderer sr;
    Transform player;
    bool s1;
    bool s2;

    // Start is called before the first frame update
    void Start()
    {
        col = gameObject.GetComponent<Collider2D>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        bb = gameObject.GetComponent<BossBehaviour1>();
        bb2 = gameObject.GetComponent<BossBehaviour2>();
        rb = gameObject.GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The marker transforms carry sprites only for placement in the editor; they are hidden at
        // runtime.
        startPoint.GetComponent<SpriteRenderer>().enabled = false;
        endPoint.GetComponent<SpriteRenderer>().enabled = false;
        startPoint2.GetComponent<SpriteRenderer>().enabled = false;
        spawn2.GetComponent<SpriteRenderer>().enabled = false;

        // The boss starts invisible, without collision and with both behaviours off, until the
        // player triggers stage one.
        bb.enabled = false;
        bb2.enabled = false;
        sr.enabled = false;
        col.enabled = false;
        s1 = false;
        s2 = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Comparisons use <=, so a stage triggers when the player reaches or passes a marker
        // moving toward lower x.
        if(player.position.x <= startPoint.position.x && !s1 && playerInstance.saved)
        {
            bb.enabled = true;
            sr.enabled = true;
            col.enabled = true;
            s1 = true;
        }

        // This block sets no flag, so it repeats every frame while the boss is at or past
        // endPoint; the sprite stays visible.
        if(transform.position.x <= endPoint.position.x && !s2 && playerInstance.saved)
        {
            bb.Off();
            transform.position = endPoint.position;
            bb.enabled = false;
            col.enabled = false;
        }

        // Shuts stage one down the same way, then moves the boss to spawn2 and enables the second
        // behaviour, renderer and collider.
        if(player.position.x <= startPoint2.position.x && !s2 && playerInstance.saved)
        {
            bb.Off();
            transform.position = endPoint.position;
            bb.enabled = false;
            col.enabled = false;

            transform.position = spawn2.position;
            bb2.enabled = true;
            sr.enabled = true;
            col.enabled = true;
            // Setting s2 stops both this block and the endPoint block from running again.
            s2 = true;
        }
    }
}
