using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script attaches to the wall thats your main target to protect (lol survival on who kills it first). Handles sprite change after getting hit.
/// </summary>
public class Wall : MonoBehaviour
{
    /// <value> List of sprites of the same wall with different amount of health. </value>
    public Sprite full, half, low;
    /// <value> Renderer quiery... yes. </value>
    SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        sr = this.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Boss boss boss hiyo!
    /// </summary>
    public void Hit()
    {
        // Sprite references step full, half, low. Further hits on low leave it as is, so the third
        // boss hit changes nothing.
        if (sr.sprite == full)
        {
            sr.sprite = half;
        }
        else if (sr.sprite == half)
        {
            sr.sprite = low;
        }
    }
}
