/*
 * Disables up to two colliders on request and keeps a hit flag raised for four seconds after each
 * hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OffCol : MonoBehaviour
{

    public Collider2D col;
    public Collider2D col2;
    public bool hit = false;
    
    public void Off()
    {
        col.enabled = false;
        if(col2 != null)
        {
            col2.enabled = false;
        }
    }

    public void Hitted()
    {
        // Stopping the previous Hit first makes a repeated hit restart the full four seconds
        // instead of being cut short by the older coroutine.
        StopAllCoroutines();
        StartCoroutine(Hit());
    }

    IEnumerator Hit()
    {
        hit = true;
        yield return new WaitForSeconds(4f);
        hit = false;
    }

}
