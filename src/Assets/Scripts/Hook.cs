using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hook : MonoBehaviour
{
    public Transform p1;
    public Transform p2;
    private float duration = 0f;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Move());
    }

    // Update is called once per frame
    void Update()
    {
        if(duration > 1f) 
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// duration is the 0..1 lerp parameter. A speed of 0.5 gives a 2 second trip from p1 to p2.
    /// </summary>
    private IEnumerator Move() 
    {
        while(duration <= 1f) 
        {
            duration += Time.deltaTime * speed;
            // Vector3.Lerp clamps t, so the last step lands exactly on p2 before Update destroys
            // the hook.
            transform.position = Vector3.Lerp(p1.transform.position, p2.transform.position, duration);
            yield return null;
        }


    }
}
