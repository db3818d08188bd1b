/*
 * Shows the sprite once playerInstanced.saved becomes true; nothing here hides it again.
 */
using UnityEngine;

public class CheckSaved : MonoBehaviour
{
    SpriteRenderer sr;
    public PlayerData playerInstanced;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (playerInstanced.saved)
        {
            sr.enabled = true;
        }
    }
}
