/*
 * Makes an object blink on a schedule: when the clock passes delay plus the accumulated cooldown,
 * a coroutine turns off its collider and sprite for duration seconds, then turns them back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Disappearing : MonoBehaviour
{
    [SerializeField] public float timeAlive;
    [SerializeField] public float duration;
    [SerializeField] public float delay;
    private float cooldown;
    private float timer;

    Collider2D col;
    SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        col = gameObject.GetComponent<Collider2D>();
        sr = gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        timer = Time.time;
        if (timer - delay > cooldown)
        {
            StartCoroutine(Disappear());
            // Cooldown grows by timeAlive per cycle; e.g. delay 1 and timeAlive 3 fire just after
            // 1, 4 and 7 seconds.
            cooldown += timeAlive;
        }
        
    }

    private IEnumerator Disappear()
    {
        Disabler(false);
        yield return new WaitForSeconds(duration);
        Disabler(true);
        yield return null;
    }
    private void Disabler(bool ans)
    {
        col.enabled = ans;
        sr.enabled = ans;
    }
}
