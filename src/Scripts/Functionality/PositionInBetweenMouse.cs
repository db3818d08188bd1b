/*
 * Each physics step, places this object the given percentage of the way from objTransform to the
 * mouse's world point; 0.5 puts it midway.
 */
using UnityEngine;

public class PositionInBetweenMouse : MonoBehaviour
{
    public float percentage = 0.5f;
    public Transform objTransform;
    Vector2 mousePosition;

    void FixedUpdate()
    {
        mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = Vector2.Lerp(objTransform.position, mousePosition, percentage);
    }

    private void OnDrawGizmos()
    {
        if(objTransform != null)
        {
            Gizmos.color = Color.cyan;
            // In the editor, the gizmo marks a point between objTransform and this object.
            Gizmos.DrawSphere(Vector2.Lerp(objTransform.position, transform.position, percentage), 0.5f);
        }
    }
}
