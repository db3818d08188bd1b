using UnityEngine;

/// <summary>
/// Target indicate towards "you shall not pass" - Gandalf.
/// </summary>
public class TargetIndicator : MonoBehaviour
{
    /// <value> Target's position. </value>
    public Transform target;
    /// <value> Renderer data of target indicator. </value>
    SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        sr = this.transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // The arrow stays hidden until the boss's entrance ends. The target must carry a Boss.
        if (!target.GetComponent<Boss>().CheckEntrance())
        {
            this.transform.GetChild(0).gameObject.SetActive(true);

            Vector2 difference = target.position - transform.position;
            float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(rotZ, Vector3.forward);
        }

        // Fades from red at distance 0 to green at 55 or more, since Lerp clamps. At 27.5 the
        // colour is halfway.
        sr.color = Vector4.Lerp(new Vector4(237, 5, 5, 255) / 255, new Vector4(36, 237, 5, 255) / 255, (Vector2.Distance(this.transform.position,target.position)/55));
    }
}
