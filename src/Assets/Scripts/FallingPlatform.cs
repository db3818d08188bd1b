/*
 * Drops a platform after the player lands on it and brings it back: a Player-tagged collision
 * starts a coroutine that waits dropDelay, makes the body dynamic with its collider off so it
 * falls, waits respawnDelay, then clones the platform prefab at the recorded start position and
 * destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingPlatform : MonoBehaviour
{
    private Rigidbody2D rb;
    private Collider2D col;
    private Vector3 startPos;
    public GameObject platform;
    [Range(0.0f, 5.0f)]
    [SerializeField] public float dropDelay;
    [Range(1.0f, 8.0f)]
    [SerializeField] public float respawnDelay;
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        rb = gameObject.GetComponent<Rigidbody2D>();
        col = gameObject.GetComponent<Collider2D>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.CompareTag("Player")) {
            StartCoroutine(Drop());
        }
    }

    private IEnumerator Drop() 
    {
        yield return new WaitForSeconds(dropDelay);
        rb.isKinematic = false;
        col.enabled = false;
        yield return new WaitForSeconds(respawnDelay);
        Spawn();
        Destroy(gameObject);
        yield return null;
    }

    private void Spawn()
    {
        GameObject newPlatform = Instantiate(platform, startPos, Quaternion.identity);
        // The clone is reset to kinematic with its collider on, so it stays put until touched.
        newPlatform.GetComponent<Rigidbody2D>().isKinematic = true;
        newPlatform.GetComponent<Collider2D>().enabled = true;
    }
}
