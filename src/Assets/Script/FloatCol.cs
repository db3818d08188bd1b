using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Idk why I am creating a separate script for such minor feature but okay. Floats up and down.
/// </summary>
public class FloatCol : MonoBehaviour
{
    /// <value> Vectors of position data. </value>
    Vector3 oriPos, upPos, downPos;
    /// <value> Time displent so that it wont look weird. </value>
    float timeDisplacement;
    /// <value> Y axis displacement. </value>
    public float yDisplacement;
    // Start is called before the first frame update
    void Start()
    {
        oriPos = this.transform.position;
        // Both targets are built from x and y only, so their z is 0.
        upPos = new Vector3(this.transform.position.x, this.transform.position.y + yDisplacement); downPos = new Vector3(this.transform.position.x, this.transform.position.y - yDisplacement);
        // This gives a phase offset from x: an object at x = 7.5 waits 1.5 s before its first
        // rise.
        timeDisplacement = this.transform.position.x % 3;
        StartCoroutine(Delay());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(timeDisplacement);
        StartCoroutine(FlyUp());
    }

    IEnumerator FlyUp()
    {
        float duration = 0;
        // Lerp clamps at t = 1, so the exact target is reached after one second and the loop ends.
        // On the first frame the object jumps from oriPos to near downPos.
        while (this.transform.position != upPos)
        {
            duration += Time.deltaTime * 1;
            this.transform.position = Vector3.Lerp(downPos, upPos, duration);
            yield return null;
        }
        StartCoroutine(FlyDown());
    }

    IEnumerator FlyDown()
    {
        float duration = 0;
        while (this.transform.position != downPos)
        {
            duration += Time.deltaTime * 1;
            this.transform.position = Vector3.Lerp(upPos, downPos, duration);
            yield return null;
        }
        StartCoroutine(FlyUp());
    }
}
