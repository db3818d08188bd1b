/*
 * Holds the player's state flags, stats and tuning values in a ScriptableObject asset, so that
 * separate components read and write one shared instance. SetData copies every field from another
 * asset except the private blink phase. The material helpers swap a SpriteRenderer's material to
 * make it blink.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerData", menuName = "PlayerData", order = 51)]
public class PlayerData : ScriptableObject
{
    public bool jumping;
    public bool grappling;
    public bool swinging;
    public bool sliding;
    public bool grounded;
    public bool saved;
    public bool invulnerable;
    public bool respawn;
    public bool god;
    public int score;
    public int health;
    public float speed;
    /// <summary>
    /// This is the only tuning value with a setter; SlideYL replaces it while sliding and restores
    /// it from a second PlayerData.
    /// </summary>
    [SerializeField] private float jumpForce = 1000;
    [SerializeField] private float jumpDuration = 1;
    [SerializeField] private float fallingGravity;
    [SerializeField] private float maxGrappleDistance;
    public Vector2 spawnPoint;

    public Material defaultMaterial;
    public Material blinkMaterial;

    /// <summary>
    /// Blink phase; SetData does not copy it, and each InvulBlink call flips it.
    /// </summary>
    private bool blinked;

    public float JumpForce
    {
        get { return jumpForce; }
        set { jumpForce = value; }
    }

    public float JumpDuration => jumpDuration;

    public float FallingGravity => fallingGravity;

    public float MaxGrappleDistance => maxGrappleDistance;

    //set the properties of playerdata 
    public void SetData(PlayerData data)
    {
        jumping = data.jumping;
        grappling = data.grappling;
        swinging = data.swinging;
        sliding = data.sliding;
        grounded = data.grounded;
        saved = data.saved;
        invulnerable = data.invulnerable;
        respawn = data.respawn;
        god = data.god;
        score = data.score;
        health = data.health;
        speed = data.speed;
        jumpForce = data.jumpForce;
        jumpDuration = data.jumpDuration;
        fallingGravity = data.fallingGravity;
        maxGrappleDistance = data.maxGrappleDistance;
        spawnPoint = data.spawnPoint;
        defaultMaterial = data.defaultMaterial;
        blinkMaterial = data.blinkMaterial;
    }

    //toggle the invulnerable property
    public void SetInvulnerable(bool i)
    {
        invulnerable = i;
    }

    /// <summary>
    /// Puts defaultMaterial back whatever the blink phase, leaving blinked as it is.
    /// </summary>
    public void ResetMaterial(SpriteRenderer sR)
    {
        sR.material = defaultMaterial;
    }

    //change materials so that sprite blinks between two materials
    public void InvulBlink(SpriteRenderer sR)
    {
        // Calls alternate: from false, the first call sets blinked true and shows defaultMaterial,
        // and the next shows blinkMaterial, so repeated calls make the sprite blink.
        blinked = !blinked;
        if (!blinked)
        {
            sR.material = blinkMaterial;
            return;
        }

        sR.material = defaultMaterial;
    }
}
