using UnityEngine;
[RequireComponent(typeof(LineRenderer))]
public class JointLineRenderer : MonoBehaviour
{
    LineRenderer lineRenderer;
    Joint2D joint;
    // Start is called before the first frame update
    void Start()
    {
        joint = GetComponent<Joint2D>();
        lineRenderer = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        lineRenderer.SetPosition(0, transform.position);
        // Needs a Joint2D with a connected body, and a LineRenderer with at least two positions.
        // The line is redrawn every frame to follow both ends.
        lineRenderer.SetPosition(1, joint.connectedBody.transform.position);
    }
}
