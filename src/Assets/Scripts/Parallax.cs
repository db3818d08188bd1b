/*
 * Moves a background sprite by a fraction of the camera's motion for a depth effect. Each enabled
 * axis places the sprite at its start coordinate plus camera coordinate times that axis's
 * multiplier; a disabled axis stays at the start. On x, the start coordinate also jumps four
 * sprite widths once the camera's unfollowed motion passes two widths beyond it, so the sprite
 * leapfrogs to stay near the view.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    [SerializeField] public bool x;
    [SerializeField] public bool y;
    [SerializeField] public float speedMultiplierX;
    [SerializeField] public float speedMultiplierY;

    float lengthX;
    float lengthY;
    float startPositionX;
    float startPositionY;
    float tempX;
    float tempY;
    float distX;
    float distY;
    GameObject cam;

    void Start()
    {
        startPositionX = transform.position.x;
        startPositionY = transform.position.y;
        lengthX = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        lengthY = gameObject.GetComponent<SpriteRenderer>().bounds.size.y;

        cam = GameObject.Find("Main Camera");
    }

    // Update is called once per frame
    void Update()
    {
        if (x)
        {
            // E.g. multiplier 0.3 and camera x 100 give distX 30 and tempX 70.
            tempX = cam.transform.position.x * (1 - speedMultiplierX);
            distX = cam.transform.position.x * speedMultiplierX;
            if (tempX > startPositionX + lengthX * 2)
            {
                startPositionX += lengthX * 4;
            }
            else if (tempX < startPositionX - lengthX * 2)
            {
                startPositionX -= lengthX * 4;
            }
        } else 
        {
            distX = 0f;
        }

        if (y)
        {
            tempY = cam.transform.position.y * (1 - speedMultiplierY);
            distY = cam.transform.position.y * speedMultiplierY;
        } else 
        {
            distY = 0f;
        }


        transform.position = new Vector3(startPositionX + distX, startPositionY + distY, transform.position.z);
    }
}
