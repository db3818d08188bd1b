/*
 * While CameraFeedBacks reports wall mode, eases the camera each frame toward the midpoint between
 * the player and the wall. It also zooms out or in to keep both in view, using SmoothDamp with a
 * 0.5 s smoothing time.
 */
using UnityEngine;

public class CameraFocus : MonoBehaviour
{
    private CameraFeedBacks camFb;
    private Camera cam;
    private Vector3 velocity;
    private float zoomVelocity;
    private float size;
    
    public Transform player;
    public Transform wall;
    public float zoomStep;
    public Vector3 offsetPosition;
    private float smooth = 0.5f;
    
    void Start()
    {
        camFb = GetComponent<CameraFeedBacks>();
        cam = GetComponent<Camera>();
        size = cam.orthographicSize;
    }

    void Update()
    {
        if (camFb.WallCam())
        {
            MoveCam();
            ZoomCam();
        }
    }

    void MoveCam()
    {
        Vector3 point = MidPointFinder() + offsetPosition;
        transform.position = Vector3.SmoothDamp(transform.position, point, ref velocity, smooth);
    }

    void ZoomCam()
    {
        Vector2 player2dPos = Camera.main.WorldToViewportPoint(player.position);
        Vector2 wall2dPos = Camera.main.WorldToViewportPoint(wall.position);
        float distance = Vector2.Distance(player2dPos, wall2dPos);
        // The distance is measured in viewport units. Above 0.6 the view widens by zoomStep, and
        // below 0.4 it narrows, but only while the size is above 10. Between the two thresholds
        // the zoom is left alone.
        if (distance > 0.6f)
        {
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize,
                cam.orthographicSize + zoomStep, ref zoomVelocity, smooth);
        }
        if (distance < 0.4f && cam.orthographicSize > 10f)
        {
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize,
                cam.orthographicSize - zoomStep, ref zoomVelocity, smooth);
        }
    }
    
    Vector3 MidPointFinder()
    {
        float x = (player.position.x + wall.position.x) / 2f;
        float y = (player.position.y + wall.position.y) / 2f;
        // z is 0, so offsetPosition's z alone sets the camera depth.
        return new Vector3(x, y, 0f);
    }
}
