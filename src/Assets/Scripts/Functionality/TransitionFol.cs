/*
 * Places the object once, at start, at the MainCamera-tagged object's position plus offset; it
 * does not keep following.
 */
using UnityEngine;

public class TransitionFol : MonoBehaviour
{
    Transform objectToFollow;
    public Vector3 offset;

    private void Start()
    {
        objectToFollow = GameObject.FindGameObjectWithTag("MainCamera").transform;
        transform.position = objectToFollow.position + offset;
    }
}
