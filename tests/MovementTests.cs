/*
 * Steps the player through frames with held keys and a set aim to check running, jumping, falling
 * and the velocity caps, the intro's movement lock, and the grapple hook and its misses. The first
 * tests use the loaded level; the last two clear it and wire their own PlayerData and components
 * for the rope swing and the slope slide. Player, Body and Animator are properties, so each read
 * finds the tagged player again.
 */
using Cinemachine;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Run and jump, grapple hook, rope swing and slope slide.</summary>
public class MovementTests
{
    static GameObject Player => GameObject.FindWithTag("Player");
    static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
    static Animator Animator => Player.GetComponent<Animator>();

    [Fact]
    public void DRunsAlongTheGroundAndWJumpsAndLandsBack()
    {
        StartLevel();
        Assert.True(Level.player.grounded);
        Assert.Equal(0.5f, Player.transform.position.y, 2);

        // Holding D for 25 frames reaches a run speed of 6 and x 3 and plays PlayerRun.
        Host.Hold(KeyCode.D);
        Level.Run(25);
        Assert.Equal(6f, Body.velocity.x, 3);
        Assert.Equal(3f, Player.transform.position.x, 2);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerRun"));

        // W starts the jump within two frames. Fifteen frames later the player is above y 2 and
        // airborne, and after release it lands back at 0.5 with PlayerLand on animator layer 1.
        Host.Hold(KeyCode.W);
        Level.Run(2);
        Assert.True(Level.player.jumping);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerJump"));
        Level.Run(15);
        Assert.True(Player.transform.position.y > 2f);
        Assert.False(Level.player.grounded);
        Host.Hold();
        Level.Run(40);
        Assert.True(Level.player.grounded);
        Assert.False(Level.player.jumping);
        Assert.Equal(0.5f, Player.transform.position.y, 2);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(1).IsName("PlayerLand"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FallingSwitchesGravityVelocityStaysWithinItsLimitsAndSEndsASlide()
    {
        StartLevel();
        // A push of 50 on both axes is cut within one frame to 10 across and at most 20 up. On the
        // way down the body switches to FallingGravity and plays PlayerFall.
        Body.velocity = new Vector2(50f, 50f);
        Level.Run(1);
        Assert.Equal(10f, Body.velocity.x, 3);
        Assert.True(Body.velocity.y <= 20f);
        Level.Run(60);
        Assert.True(Body.velocity.y < 0f);
        Assert.Equal(Level.playerDefaults.FallingGravity, Body.gravityScale);
        Assert.True(Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerFall"));

        Level.Run(100);
        Assert.True(Level.player.grounded);
        // Once grounded, S ends a slide in a single frame.
        Level.player.sliding = true;
        Host.Hold(KeyCode.S);
        Level.Run(1);
        Assert.False(Level.player.sliding);
    }

    [Fact]
    public void NoRunningDuringTheIntroCutscene()
    {
        Level.Start();
        Assert.True(Level.cutscene.IsTrue);
        Host.Hold(KeyCode.D);
        Level.Run(30);
        Assert.Equal(0f, Player.transform.position.x, 3);
        Assert.Equal(0f, Body.velocity.x, 3);
    }

    [Fact]
    public void TheHookHangsThePlayerOnTheRopeAndSpacePullsItUpToTheBlock()
    {
        StartLevel();
        var joint = Player.GetComponent<DistanceJoint2D>();
        var hook = GameObject.Find("Hook").GetComponent<SpriteRenderer>();
        var block = GameObject.Find("HookBlock");
        // Aiming at the block lights the Highlight mask and turns the cursor red before any click.
        Aim(block.transform.position);
        Level.Run(1);
        Assert.True(GameObject.Find("Highlight").GetComponent<SpriteMask>().enabled);
        Assert.Equal(Color.red, GameObject.Find("AimCursor").GetComponent<SpriteRenderer>().color);

        AudioSource.heard.Clear();
        // A click on the block starts a swing: the joint, hook and line switch on, the anchor sits
        // at y 6.5, and only HookHit plays.
        Host.Hold(KeyCode.Mouse0);
        Level.Run(1);
        Assert.True(Level.player.swinging);
        Assert.True(joint.enabled && hook.enabled && Player.GetComponent<LineRenderer>().enabled);
        Assert.Equal(6.5f, joint.connectedAnchor.y, 2);
        Assert.Equal(new[] { "HookHit" }, AudioSource.heard);

        Level.Run(30);
        var rope = joint.distance;
        // Holding W with the mouse shortens the rope, and the player never sits more than 0.01
        // beyond the joint distance.
        Host.Hold(KeyCode.Mouse0, KeyCode.W);
        Level.Run(10);
        Assert.True(joint.distance < rope);
        Assert.True(((Vector2)Player.transform.position - joint.connectedAnchor).magnitude <= joint.distance + 0.01f);

        // A Ledge box on PlatformLayer is built where the player stands. Space then swaps the
        // swing for a grapple and plays Grapple.
        Host.Build(() => Level.Box("Ledge", Player.transform.position, Vector2.one, "Untagged", Level.PlatformLayer, true));
        Level.Run(1);
        Host.Hold(KeyCode.Mouse0, KeyCode.Space);
        Level.Run(1);
        Assert.True(Level.player.grappling);
        Assert.False(Level.player.swinging);
        Assert.Contains("Grapple", AudioSource.heard);
        // pulled is overwritten each frame, so it holds whether the player was above 5.5 on the
        // last frame before grappling ended or the 60-frame limit ran out.
        var pulled = false;
        for (int i = 0; i < 60 && Level.player.grappling; i++)
        {
            Level.Run(1);
            pulled = Player.transform.position.y > 5.5f;
        }
        Assert.True(pulled);
        Assert.False(Level.player.grappling);
        Assert.False(joint.enabled || hook.enabled);
        Assert.True(Player.GetComponent<Collider2D>().enabled);

        Host.Hold();
        Level.Run(1);
        Assert.True(GameObject.Find("AimCursor"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AMissThrowsTheHookOutAndBackAndLettingGoReleasesTheSwingWithABoost()
    {
        StartLevel();
        var hook = GameObject.Find("Hook").GetComponent<SpriteRenderer>();
        // Aiming at (-6, 6) finds nothing to hook. The hook flies more than 5 units out, comes
        // back within 5 after five frames, and hides ten frames later.
        Aim(new Vector2(-6f, 6f));
        Level.Run(1);
        Host.Hold(KeyCode.Mouse0);
        Level.Run(1);
        Assert.False(Level.player.swinging);
        Assert.True(hook.enabled);
        Assert.True(((Vector2)hook.transform.position - (Vector2)Player.transform.position).magnitude > 5f);
        Level.Run(5);
        Assert.True(((Vector2)hook.transform.position - (Vector2)Player.transform.position).magnitude < 5f);
        Level.Run(10);
        Assert.False(hook.enabled);

        Host.Hold();
        Level.Run(1);
        Aim(GameObject.Find("HookBlock").transform.position);
        Host.Hold(KeyCode.Mouse0);
        // Switching from Mouse0 to S ends the swing with FallingGravity and the joint off, leaving
        // more speed than before.
        Level.Run(12);
        Assert.True(Level.player.swinging);
        var velocity = Body.velocity;
        Host.Hold(KeyCode.S);
        Level.Run(1);
        Assert.False(Level.player.swinging);
        Assert.Equal(Level.playerDefaults.FallingGravity, Body.gravityScale);
        Assert.False(Player.GetComponent<DistanceJoint2D>().enabled);
        Assert.True(Body.velocity.magnitude > velocity.magnitude);
    }

    [Fact]
    public void TheRopeSwingHangsThePlayerAtHalfSpeedAndReleasesWithABoost()
    {
        Host.Clear();
        var data = ScriptableObject.CreateInstance<PlayerData>();
        data.speed = 8f;
        Host.Set(data, "maxGrappleDistance", 10f);
        GameObject p = null, beam = null;
        Host.Build(() =>
        {
            var cam = Level.Make("Main Camera", Vector2.zero, typeof(Camera));
            cam.tag = "MainCamera";
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(40f, 1f), "Untagged", 6, false);
            beam = Level.Box("Beam", new Vector2(3f, 6f), new Vector2(2f, 1f), "Untagged", 8, false);
            p = Level.Box("Player", new Vector2(0f, 0.5f), Vector2.one, "Player", 7, false);
            p.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            p.AddComponent<LineRenderer>();
            p.AddComponent<DistanceJoint2D>();
            var swing = p.AddComponent<Swing>();
            swing.swingForce = 0.3f;
            swing.boostForce = 1.5f;
            swing.hookableMask = 1 << 8;
            swing.platformMask = 1 << 9;
            swing.player = data;
        });
        var joint = p.GetComponent<DistanceJoint2D>();
        // 3 / (2 · 5 · 16 / 9) is 0.16875, so the cursor sits at 0.66875 of the screen width and
        // 1.1 of the height, above the top edge.
        Host.Mouse(new Vector3(Screen.width * (0.5f + 3f / (2f * 5f * 16f / 9f)), Screen.height * 1.1f));
        Level.Run(2);
        Assert.False(joint.enabled);

        // The beam is 1 tall at y 6, so its underside at 5.5 is where the anchor lands. The joint
        // starts at the player's current distance, and speed halves from 8 to 4.
        Host.Hold(KeyCode.Mouse0);
        Level.Run(1);
        Assert.True(data.swinging);
        Assert.Equal(4f, data.speed);
        Assert.True(joint.enabled);
        Assert.Equal(5.5f, joint.connectedAnchor.y, 2);
        Assert.Equal(((Vector2)p.transform.position - joint.connectedAnchor).magnitude, joint.distance, 1);
        var anchor = joint.connectedAnchor;
        // Moving the beam one unit right moves the anchor with it on the next frame.
        beam.transform.position += Vector3.right;
        Level.Run(1);
        Assert.Equal(anchor.x + 1f, joint.connectedAnchor.x, 2);

        // Swinging with D builds x velocity above 1. Letting go of Mouse0 ends the swing, restores
        // speed 8 and adds more than 30 percent to the x velocity.
        Host.Hold(KeyCode.Mouse0, KeyCode.D);
        Level.Run(10);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.x > 1f);
        var velocity = p.GetComponent<Rigidbody2D>().velocity;
        Host.Hold(KeyCode.D);
        Level.Run(1);
        Assert.False(data.swinging || joint.enabled);
        Assert.Equal(8f, data.speed);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.x > velocity.x * 1.3f);
    }

    [Fact]
    public void ASteepSlopeSlidesThePlayerAndABarrierHitHardEndsTheSlide()
    {
        Host.Clear();
        var data = ScriptableObject.CreateInstance<PlayerData>();
        data.JumpForce = 600f;
        var instance = ScriptableObject.CreateInstance<PlayerData>();
        // SetData fills instance from data, whose JumpForce of 600 is the value restored after the
        // slide.
        instance.SetData(data);
        GameObject p = null, text = null, barrier = null;
        SlideYL slide = null;
        CinemachineVirtualCamera cam = null;
        Host.Build(() =>
        {
            var slope = Level.Box("Slope", new Vector2(0f, 0f), new Vector2(30f, 1f), "Untagged", 6, false);
            // A 30-long slope turned -30 degrees spans about x -13 to 13 (15 · cos 30° ≈ 13), so x
            // 14 is just past its lower end.
            slope.transform.rotation = Quaternion.AngleAxis(-30f, Vector3.forward);
            Level.Box("Floor", new Vector2(30f, -8f), new Vector2(40f, 1f), "Untagged", 6, false);
            barrier = Level.Box("Barrier", new Vector2(40f, -6.5f), new Vector2(1f, 2f), "Untagged", 0, false);
            barrier.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            var top = Level.Box("BarrierTop", new Vector2(40f, -4.5f), new Vector2(1f, 1f), "Untagged", 0, false);
            var stop = barrier.AddComponent<SlideStop>();
            stop.playerInstance = instance;
            stop.topPart = top;
            stop.deathForce = 3f;

            cam = Level.Make("SlidingCam", Vector2.zero).AddComponent<CinemachineVirtualCamera>();
            p = Level.Box("Player", new Vector2(-10f, 7f), Vector2.one, "Player", 7, false);
            p.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            p.AddComponent<Animator>();
            p.AddComponent<ParticleSystem>();
            slide = p.AddComponent<SlideYL>();
            slide.acceleration = 20f;
            slide.maxSpd = 10f;
            slide.jumpForce = 300f;
            slide.raycastDist = 2f;
            slide.playerInstance = instance;
            slide.playerData = data;
            slide.slidingCam = cam;
            // The mask covers layer 6 for the slope and floor and layer 7 for the player.
            slide.layerMask = (1 << 6) | (1 << 7);

            text = new GameObject("DismountText");
            var dismount = new GameObject("Dismount").AddComponent<Dismount>();
            dismount.playerInstance = instance;
            dismount.text = text;
        });
        // Within 20 frames the slide starts: camera priority 11, jump force 300, particles,
        // PlayerSlide and the dismount text. The next 20 frames carry the player right and faster.
        Level.Run(20);
        Assert.True(instance.sliding);
        Assert.Equal(11, cam.Priority);
        Assert.Equal(300f, instance.JumpForce);
        Assert.True(p.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(p.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PlayerSlide"));
        Assert.True(text.activeSelf);
        var x = p.transform.position.x;
        var speed = p.GetComponent<Rigidbody2D>().velocity.magnitude;
        Level.Run(20);
        Assert.True(p.transform.position.x > x);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.magnitude > speed);

        // The loop stops once the player passes x 14 or after 300 frames. Two frames later every
        // slide change has been undone.
        for (int i = 0; i < 300 && p.transform.position.x < 14f; i++) Level.Run(1);
        Level.Run(2);
        Assert.False(instance.sliding);
        Assert.Equal(1, cam.Priority);
        Assert.Equal(600f, instance.JumpForce);
        Assert.False(p.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(text.activeSelf);

        // With SlideYL disabled and sliding forced on, within 200 frames the barrier's collider
        // goes off and the slide ends. Its constraints are then cleared, and ten frames later it
        // has risen above its start.
        slide.enabled = false;
        instance.sliding = true;
        for (int i = 0; i < 200 && barrier.GetComponent<Collider2D>().enabled; i++) Level.Run(1);
        Assert.False(barrier.GetComponent<Collider2D>().enabled);
        Assert.False(instance.sliding);
        Assert.Equal(RigidbodyConstraints2D.None, barrier.GetComponent<Rigidbody2D>().constraints);
        Level.Run(10);
        Assert.True(barrier.transform.position.y > -6.5f);
    }
}
