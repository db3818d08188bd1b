/*
 * Gives each debris piece a random sprite and spin on start: small pieces choose among the first
 * three sprites, big ones among all four, and the rigidbody gets a random integer torque between
 * -torque and torque.
 */
using System;
using UnityEngine;

public class DebrisBehaviour : MonoBehaviour
{
    public Sprite one;
    public Sprite two;
    public Sprite three;
    public Sprite four;
    public bool big;

    public int torque;

    SpriteRenderer sr;
    Rigidbody2D rb;


    int ranNum;
    // Start is called before the first frame update
    void Start()
    {
        if (!big)
        {
            // Integer Random.Range excludes its upper bound, so this yields 1 to 3.
            ranNum = UnityEngine.Random.Range(1, 4);
        }
        else
        {
            ranNum = UnityEngine.Random.Range(1, 5);
        }

        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();

        switch (ranNum)
        {
            case 1:
                sr.sprite = one;
                break;
            case 2:
                sr.sprite = two;
                break;
            case 3:
                sr.sprite = three;
                break;
            case 4:
                sr.sprite = four;
                break;
        }

        rb.AddTorque(UnityEngine.Random.Range(-torque, torque));
    }
}
