/*
 * Restarts the object's current animation state at a random normalized time, so copies of one
 * animation play out of step.
 */
using System;
using UnityEngine;

public class RandomFrame : MonoBehaviour
{
    Animator ani;
    AnimatorStateInfo state;
    void Start()
    {
        ani = GetComponent<Animator>();
        state = ani.GetCurrentAnimatorStateInfo(0);
        ani.Play(state.fullPathHash, -1, UnityEngine.Random.Range(0f, 1f));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
