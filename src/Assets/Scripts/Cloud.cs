/*
 * Draws a two-point line from the distance joint's connected anchor to this object, refreshed
 * every frame so the drawn rope follows both ends.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    LineRenderer lr;
    DistanceJoint2D joint;
    void Start()
    {
        lr = GetComponent<LineRenderer>();
        joint = GetComponent<DistanceJoint2D>();
    }

    // Update is called once per frame
    void Update()
    {
        lr.SetPosition(0, joint.connectedAnchor);
        lr.SetPosition(1, transform.position);
    }
}
