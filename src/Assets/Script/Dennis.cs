using UnityEngine;

/// <summary>
/// This script controls the merman's behaviour. Handles visual (Animation) and sound (For funsies... and suspense)
/// </summary>
public class Dennis : MonoBehaviour
{
    /// <value> Animator of the merman. </value>
    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = this.GetComponent<Animator>();
    }

    /// <summary>
    /// Control ani and audio.
    /// </summary>
    /// <param name="collision"> Collision data on player. </param>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Platform contacts play the dragged animation; any other collider counts as a hurt.
        if(collision.collider.CompareTag("Platform"))
        {
            animator.Play("DennisDragged");
        }
        else
        {
            animator.Play("DennisHurt");
        }
    }

    /// <summary>
    /// Change animation back to normal upon exit.
    /// </summary>
    /// <param name="collision"> Data on player's colliders</param>
    void OnCollisionExit2D(Collision2D collision)
    {
        // Any contact ending resets to normal, even while another contact remains.
        animator.Play("DennisNormal");
    }
}
