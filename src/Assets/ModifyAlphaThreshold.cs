/*
 * Sets this Image's alpha hit-test threshold, so clicks on pixels with alpha below minimum are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifyAlphaThreshold : MonoBehaviour 
{
    [Range(0,1)]
    public float minimum;
    
    void Start () 
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = minimum;
    }
}
