using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedMaterial : MonoBehaviour
{
    public int noTileY = 1;
    public float noTileX = 4.0f;
    public float secFrame = 0.2f;

    LineRenderer lr;
    float offset;
    // Start is called before the first frame update
    void Start()
    {
        lr = GetComponent<LineRenderer>();
        StartCoroutine(Animate());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Animate()
    {
        while (true)
        {
            lr.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
            // Steps the offset by noTileY / noTileX and wraps it below 1; with the defaults, 1 /
            // 4.0 cycles 0, 0.25, 0.5, 0.75.
            offset = (offset + (noTileY / noTileX)) % 1;
            yield return new WaitForSeconds(secFrame);
        }
    }
}
