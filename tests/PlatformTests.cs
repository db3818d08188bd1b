using UnityEngine;
using Xunit;
using static Play;

/// <summary>Platforms.</summary>
public class PlatformTests
{
    /// <summary>
    /// Resets the shared world before every test, so later lookups such as GameObject.Find do not
    /// see objects left behind by earlier tests.
    /// </summary>
    public PlatformTests() { Host.Clear(); }

    /// <summary>
    /// Makes a unit box on layer 7, tagged Player by default, with a dynamic Rigidbody2D so it
    /// falls under gravity and can land on or strike the object under test.
    /// </summary>
    static GameObject Body(string name, Vector2 position, string tag = "Player")
    {
        var go = Level.Box(name, position, Vector2.one, tag, 7, false);
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    [Fact]
    public void AFallingPlatformDropsAfterATouchAndANewOneTakesItsPlace()
    {
        var prefab = Host.Prefab("FallingPlatform");
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
        prefab.AddComponent<Rigidbody2D>().isKinematic = true;
        var falling = prefab.AddComponent<FallingPlatform>();
        // The prefab points at itself, and Instantiate remaps that self-reference to the clone.
        // The respawn therefore copies the live instance, which is why the replacement is found as
        // FallingPlatform(Clone)(Clone).
        falling.platform = prefab;
        falling.dropDelay = 0.5f;
        falling.respawnDelay = 1f;
        var platform = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // Thirty frames with nothing on it prove the platform does not drop by itself.
        Level.Run(30);
        Assert.Equal(Vector3.zero, platform.transform.position);

        Host.Build(() => Body("Player", new Vector2(0f, 2f)));
        // The player box, starting two units above, falls onto the platform; the disabled collider
        // is the first sign that the drop has begun.
        Assert.True(RunUntil(() => !platform.GetComponent<Collider2D>().enabled, 60));
        Level.Run(10);
        Assert.True(platform.transform.position.y < -0.1f);
        // The dropped platform must be destroyed within 60 frames before its replacement is looked
        // up.
        Assert.True(RunUntil(() => !platform, 60));
        var next = GameObject.Find("FallingPlatform(Clone)(Clone)");
        Assert.Equal(Vector3.zero, next.transform.position);
        // The replacement must come back at the spawn point, kinematic and solid again.
        Assert.True(next.GetComponent<Rigidbody2D>().isKinematic && next.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void DisappearingAndBackAndForthPlatformsKeepTheirCycles()
    {
        GameObject gone = null, moving = null;
        Host.Build(() =>
        {
            gone = Level.Box("Disappearing", Vector2.zero, Vector2.one, "Untagged", 0, false);
            var d = gone.AddComponent<Disappearing>();
            d.timeAlive = 2f;
            d.duration = 0.5f;
            d.delay = 1f;
            moving = Level.Make("BacForth", Vector2.zero);
            var b = moving.AddComponent<BacForth>();
            b.p1 = Level.Make("P1", new Vector2(0f, 0f)).transform;
            b.p2 = Level.Make("P2", new Vector2(4f, 0f)).transform;
            b.speed = 1f;
        });
        // Frames 49 and 51 bracket the moment the block vanishes. At 49, 3.92 is 0.98 of the
        // 4-unit span from P1 to P2, so the mover is just short of P2.
        Level.Run(49);
        Assert.True(gone.GetComponent<Collider2D>().enabled);
        Assert.Equal(3.92f, moving.transform.position.x, 2);
        Level.Run(2);
        Assert.False(gone.GetComponent<Collider2D>().enabled || gone.GetComponent<SpriteRenderer>().enabled);
        // By now the block is back, and the mover has turned and is heading from P2 toward P1.
        Level.Run(27);
        Assert.True(gone.GetComponent<Collider2D>().enabled && gone.GetComponent<SpriteRenderer>().enabled);
        Assert.True(moving.transform.position.x < 3f);
        Level.Run(75);
        Assert.False(gone.GetComponent<SpriteRenderer>().enabled);
        // The mover must reach P1 again, closing one full back-and-forth cycle.
        Assert.True(RunUntil(() => moving.transform.position.x < 0.05f, 120));
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerAndLetsGoWhenItLeaves()
    {
        Level.Start();
        // E is held for five frames, as in Play.StartLevel, then released, so the level is running
        // before the raft is built.
        Host.Hold(KeyCode.E);
        Level.Run(5);
        Host.Hold();
        Rigidbody2D platform = null;
        Host.Build(() =>
        {
            var go = Level.Box("Raft", new Vector2(0f, 4f), new Vector2(4f, 1f), "Untagged", Level.GroundLayer, false);
            platform = go.AddComponent<Rigidbody2D>();
            platform.isKinematic = true;
            // A kinematic body keeps this velocity without gravity, so the raft slides right at 2
            // units per second at a fixed height.
            platform.velocity = new Vector2(2f, 0f);
            go.AddComponent<FollowPlat>();
        });
        var player = GameObject.FindWithTag("Player");
        // The player's bottom edge, at y 4.5, sits on the raft's top edge, which is also at y 4.5.
        player.transform.position = new Vector2(0f, 5f);
        Level.Run(30);
        // While the player stands on the raft, its externalForce must equal the raft's velocity,
        // carrying it right while its height stays at 5.
        Assert.Equal(new Vector2(2f, 0f), player.GetComponent<MovementWithAcceleration>().externalForce);
        Assert.True(player.transform.position.x > 0.8f);
        Assert.Equal(5f, player.transform.position.y, 1);

        // Holding W for ten frames takes the player off the raft; both the public externalForce
        // and the private lastExternalForce must then be cleared.
        Host.Hold(KeyCode.W);
        Level.Run(10);
        Assert.Equal(Vector2.zero, player.GetComponent<MovementWithAcceleration>().externalForce);
        Assert.Equal(Vector2.zero, Host.Get<Vector2>(player.GetComponent<MovementWithAcceleration>(), "lastExternalForce"));
    }

    [Fact]
    public void BreakableBreaksOnlyOnAHardHit()
    {
        GameObject crate = null, soft = null, hard = null;
        Host.Build(() =>
        {
            crate = Level.Box("Crate", Vector2.zero, Vector2.one, "Untagged", 0, false);
            // deathForce 5 is the threshold: the soft box lands from half a unit above the crate's
            // top and must leave it whole.
            crate.AddComponent<Breakable>().deathForce = 5f;
            soft = Body("Soft", new Vector2(0f, 1.5f));
        });
        Level.Run(30);
        Assert.True(crate);
        Host.Build(() => hard = Body("Hard", new Vector2(0f, 8f)));
        // The soft box is switched off so that only the hard box, thrown down at 10 units per
        // second, can touch the crate.
        soft.SetActive(false);
        hard.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -10f);
        Assert.True(RunUntil(() => !crate, 60));
    }

    [Fact]
    public void MovingHooksTravelTheirPathAndRopeLinesFollowTheirJoints()
    {
        var hook = Host.Prefab("Hook");
        hook.AddComponent<Hook>();
        GameObject cloud = null, rope = null, anchor = null;
        Host.Build(() =>
        {
            var spawner = Level.Make("MovingHook", Vector2.zero).AddComponent<MovingHook>();
            spawner.p1 = Level.Make("P1", new Vector2(0f, 5f), typeof(SpriteRenderer)).transform;
            spawner.p2 = Level.Make("P2", new Vector2(10f, 5f), typeof(SpriteRenderer)).transform;
            spawner.hook = hook;
            spawner.interval = 1f;
            spawner.hookSpeed = 0.5f;
            // The cloud's joint anchor at (2, 6) and its own position at (2, 0) become the two
            // ends of its line.
            cloud = Level.Make("Cloud", new Vector2(2f, 0f), typeof(LineRenderer), typeof(DistanceJoint2D), typeof(Cloud));
            cloud.GetComponent<DistanceJoint2D>().connectedAnchor = new Vector2(2f, 6f);
            anchor = Level.Make("Anchor", new Vector2(-3f, 3f), typeof(Rigidbody2D));
            anchor.GetComponent<Rigidbody2D>().isKinematic = true;
            rope = Level.Make("Rope", new Vector2(-3f, 0f), typeof(LineRenderer), typeof(DistanceJoint2D), typeof(JointLineRenderer));
            rope.GetComponent<DistanceJoint2D>().connectedBody = anchor.GetComponent<Rigidbody2D>();
        });
        // After 52 frames the start marker's sprite is hidden, two hooks have been spawned, and
        // the older one is about halfway along the 10-unit path.
        Level.Run(52);
        Assert.False(GameObject.Find("P1").GetComponent<SpriteRenderer>().enabled);
        var hooks = Host.Scene;
        Assert.Equal(2, System.Linq.Enumerable.Count(hooks, h => h.name == "Hook(Clone)"));
        var first = GameObject.Find("Hook(Clone)");
        Assert.InRange(first.transform.position.x, 4.8f, 5.4f);
        // The first hook must be removed within 60 frames.
        Assert.True(RunUntil(() => !first, 60));

        // Moving the connected body checks that the rope's second line point follows the joint's
        // body after one frame.
        anchor.transform.position = new Vector2(-4f, 4f);
        Level.Run(1);
        Assert.Equal(new Vector3(2f, 6f), cloud.GetComponent<LineRenderer>().GetPosition(0));
        Assert.Equal(new Vector3(2f, 0f), cloud.GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(new Vector3(-4f, 4f), rope.GetComponent<LineRenderer>().GetPosition(1));
    }
}
