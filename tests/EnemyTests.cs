/*
 * Builds each enemy, and the car, in an emptied scene and steps frames to check movement and
 * state. It covers the fish's patrol, chase, charge and cooldown, a ledge patrol, bobbing flyers,
 * the Thwamp's stomp, knockbacks with OffCol, and the car with Dennis. The fish flags the test
 * reads, triggered and attacking, are kept on the BasicEnemyData asset that the test passes in.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Fish, other enemies and the car.</summary>
public class EnemyTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so Host.Clear runs before each one.
    /// </summary>
    public EnemyTests() { Host.Clear(); }

    [Fact]
    public void TheFishPatrolsItsPointsThenFollowsChargesAndCoolsDown()
    {
        var data = ScriptableObject.CreateInstance<BasicEnemyData>();
        data.speed = 0.5f;
        data.rotationSpeed = 0.2f;
        data.range = 6f;
        GameObject target = null, fish = null;
        Host.Build(() =>
        {
            target = new GameObject("Target");
            // The target starts 53 units below the fish, far outside its range of 6, so the fish
            // should only patrol.
            target.transform.position = new Vector3(40f, -50f);
            fish = Level.Fish(target, data, Audio("FishCharge", "FishAttack"), new Vector2(40f, 3f));
        });
        var animator = fish.GetComponent<Animator>();
        // The patrol first heads left past x 36.5 with the sprite flipped on y, then within 20
        // frames turns back to the right of 37.
        Assert.True(RunUntil(() => fish.transform.position.x < 36.5f, 100));
        Assert.True(fish.GetComponent<SpriteRenderer>().flipY);
        Level.Run(20);
        Assert.True(fish.transform.position.x > 37f);
        Assert.Equal("FishPatrol", animator.State(0));
        Assert.False(data.triggered);

        // Four units away is inside the range of 6. Within two frames the fish is triggered and
        // attacking, shows FishCharge, and has played only the charge sound.
        target.transform.position = fish.transform.position + new Vector3(4f, 0f);
        Level.Run(2);
        Assert.True(data.triggered && data.attacking);
        Assert.Equal("FishCharge", animator.State(0));
        Assert.Equal(new[] { "FishCharge" }, AudioSource.heard);
        // The charge winds up into FishAttack, and one frame later the fish dashes at more than 5
        // units per second along x.
        Assert.True(RunUntil(() => animator.State(0) == "FishAttack", 60));
        Level.Run(1);
        Assert.True(fish.GetComponent<Rigidbody2D>().velocity.x > 5f);
        Assert.Contains("FishAttack", AudioSource.heard);
        // Once the attack ends, the fish has overshot past the target and switched to
        // FishTriggered.
        Assert.True(RunUntil(() => !data.attacking, 200));
        Assert.True(fish.transform.position.x > target.transform.position.x);
        Assert.Equal("FishTriggered", animator.State(0));
        // Closing more than 0.3 units in ten frames shows it follows the target after the dash.
        // Returning to FishCharge within 150 frames shows the attack repeats after a pause.
        var away = Vector3.Distance(fish.transform.position, target.transform.position);
        Level.Run(10);
        Assert.True(Vector3.Distance(fish.transform.position, target.transform.position) < away - 0.3f);
        Assert.True(RunUntil(() => animator.State(0) == "FishCharge", 150));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void APlatformPatrolTurnsBackAtTheLedge()
    {
        var data = ScriptableObject.CreateInstance<BasicEnemyData>();
        data.speed = 0.5f;
        GameObject enemy = null;
        Host.Build(() =>
        {
            // The ledge is 6 wide on layer 6, spanning x -3 to 3, and the patrol's mask 1 << 6
            // selects that layer.
            Level.Box("Ledge", new Vector2(0f, -0.5f), new Vector2(6f, 1f), "Untagged", 6, false);
            enemy = Level.Make("Crab", new Vector2(0f, 0.5f));
            var patrol = enemy.AddComponent<PlatformPatrol>();
            patrol.mask = 1 << 6;
            patrol.enemy = data;
        });
        // Both extremes start at the spawn x of 0, so they record how far the crab gets each way
        // over 200 frames.
        float min = 0f, max = 0f;
        for (int i = 0; i < 200; i++)
        {
            Level.Run(1);
            min = Math.Min(min, enemy.transform.position.x);
            max = Math.Max(max, enemy.transform.position.x);
        }
        // Turning between 2.5 and 3 on each side means the crab reverses near each edge and its
        // centre never passes either edge. With timeScale 0 afterwards, it must not move at all.
        Assert.InRange(max, 2.5f, 3f);
        Assert.InRange(min, -3f, -2.5f);
        Time.timeScale = 0f;
        var x = enemy.transform.position.x;
        Level.Run(5);
        Assert.Equal(x, enemy.transform.position.x);
    }

    [Fact]
    public void FlyersAndFloatersBobBetweenTheirHeights()
    {
        GameObject jelly = null, cloud = null;
        Host.Build(() =>
        {
            jelly = Level.Make("Jelly", new Vector2(0f, 5f));
            jelly.AddComponent<Flying>().yDisplacement = 1f;
            cloud = Level.Make("Float", new Vector2(3f, 5f));
            cloud.AddComponent<FloatCol>().yDisplacement = 2f;
        });
        // The extremes start at the shared spawn height of 5. jellyLast lets the loop count each
        // upward crossing of y 5.
        float jellyMin = 5f, jellyMax = 5f, cloudMin = 5f, cloudMax = 5f, jellyLast = 5f;
        int jellyRises = 0;
        for (int i = 0; i < 400; i++)
        {
            Level.Run(1);
            if (jellyLast < 5f && jelly.transform.position.y >= 5f) jellyRises++;
            jellyLast = jelly.transform.position.y;
            jellyMin = Math.Min(jellyMin, jelly.transform.position.y);
            jellyMax = Math.Max(jellyMax, jelly.transform.position.y);
            cloudMin = Math.Min(cloudMin, cloud.transform.position.y);
            cloudMax = Math.Max(cloudMax, cloud.transform.position.y);
        }
        // A displacement of 1 gives a range of 4 to 6, and 2 gives 3 to 7, each reached to within
        // 0.05 or 0.01. At least three rises in 400 frames shows the jelly keeps cycling.
        Assert.InRange(jellyMin, 4f, 4.05f);
        Assert.InRange(jellyMax, 5.95f, 6f);
        Assert.True(jellyRises >= 3);
        Assert.InRange(cloudMin, 3f, 3.01f);
        Assert.InRange(cloudMax, 6.99f, 7f);
        jelly.GetComponent<Flying>().DestroyObject();
        Level.Run(1);
        Assert.False(jelly);
    }

    [Fact]
    public void TheThwampStompsWhenThePlayerIsBelowThenRises()
    {
        GameObject thwamp = null, player = null;
        Host.Build(() =>
        {
            // The ground's top face is at y 0, and the player box stands at x 5, not under the
            // Thwamp at x 0.
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(20f, 1f), "Untagged", 6, false);
            thwamp = Level.Make("Thwamp", new Vector2(0f, 6f));
            thwamp.layer = 2;
            thwamp.AddComponent<Thwamp>();
            player = Level.Box("Player", new Vector2(5f, 0.5f), Vector2.one, "Player", 7, false);
        });
        Level.Run(60);
        Assert.Equal(new Vector3(0f, 6f), thwamp.transform.position);
        // The player stands under the Thwamp for only two frames. Once started, the stomp still
        // reaches the ground and climbs back to exactly 6, then stays there.
        player.transform.position = new Vector2(0f, 0.5f);
        Level.Run(2);
        player.transform.position = new Vector2(5f, 0.5f);
        Assert.True(RunUntil(() => thwamp.transform.position.y < 0.1f, 100));
        Assert.True(RunUntil(() => thwamp.transform.position.y == 6f, 150));
        Level.Run(60);
        Assert.Equal(new Vector3(0f, 6f), thwamp.transform.position);
    }

    [Fact]
    public void KnockBacksPushThePlayerAwayAndOffColTurnsItsCollidersOff()
    {
        GameObject enemy = null, player = null;
        Host.Build(() =>
        {
            enemy = Level.Box("Enemy", new Vector2(0f, 0f), Vector2.one, "Enemy", 0, false);
            enemy.AddComponent<KnockBack>().knockbackForce = 500f;
            var off = enemy.AddComponent<OffCol>();
            off.col = enemy.GetComponent<Collider2D>();
            player = Level.Box("Player", new Vector2(-3f, 0f), Vector2.one, "Player", 7, false);
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            player.AddComponent<KnockB>().knockbackForce = 3000;
        });
        var body = player.GetComponent<Rigidbody2D>();
        // Moving right at 5 into the enemy bounces the player back at 10 units per second to the
        // left, to two decimals.
        body.velocity = new Vector2(5f, 0f);
        Assert.True(RunUntil(() => body.velocity.x < 0f, 60));
        Assert.Equal(-10f, body.velocity.x, 2);

        body.velocity = new Vector2(-5f, 2f);
        // KnockB.KnockBack first clears the x velocity and keeps y. Within 11 frames it pushes the
        // player left faster than 5, after which x holds steady to three decimals.
        player.GetComponent<KnockB>().KnockBack(enemy.transform);
        Assert.Equal(new Vector2(0f, 2f), body.velocity);
        Level.Run(11);
        Assert.True(body.velocity.x < -5f);
        var pushed = body.velocity;
        Level.Run(10);
        Assert.Equal(pushed.x, body.velocity.x, 3);

        var offCol = enemy.GetComponent<OffCol>();
        // Off disables the collider at once. The hit flag set by Hitted stays up for 199 frames
        // and clears on the 200th.
        offCol.Hitted();
        offCol.Off();
        Assert.False(enemy.GetComponent<Collider2D>().enabled);
        Level.Run(199);
        Assert.True(offCol.hit);
        Level.Run(1);
        Assert.False(offCol.hit);
    }

    [Fact]
    public void TheCarSpeedsUpSlowsDownAndFallsOverPastItsDeadZone()
    {
        GameObject car = null, dennis = null, crate = null;
        Host.Build(() =>
        {
            // The car has no gravity and frozen rotation, and its height is checked to stay at 2
            // while it drives.
            new GameObject("Train").AddComponent<TrainController>().tag = "GameController";
            car = Level.Box("Car", new Vector2(0f, 2f), new Vector2(3f, 1f), "Untagged", 0, false);
            var body = car.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            var cart = car.AddComponent<CartScript>();
            cart.maxSpd = 500f;
            cart.acceleration = 250f;
            cart.deceleration = 500f;
            dennis = Level.Box("Dennis", new Vector2(0f, -10f), Vector2.one, "Untagged", 0, false);
            dennis.AddComponent<Animator>();
            dennis.AddComponent<Dennis>();
            crate = Level.Box("Crate", new Vector2(0f, -5f), Vector2.one, "Platform", 0, false);
            crate.AddComponent<Rigidbody2D>();
        });
        var cart = car.GetComponent<CartScript>();
        Level.Run(10);
        Assert.Equal(0f, cart.CheckSpeed());
        cart.StartMoving();
        // Speed grows by an average of 5 per frame, reaching 250 after 50 frames. It then reaches
        // the 500 cap, with up to 506 allowed, after 60 more. A deceleration of 500 brings it to 0
        // within 60 frames, and the car then stays put.
        Level.Run(50);
        Assert.Equal(250f, cart.CheckSpeed(), 0);
        Assert.True(car.transform.position.x > 0.5f);
        Assert.Equal(2f, car.transform.position.y, 3);
        Level.Run(60);
        Assert.InRange(cart.CheckSpeed(), 500f, 506f);
        cart.StopMoving();
        Level.Run(60);
        Assert.Equal(0f, cart.CheckSpeed());
        var x = car.transform.position.x;
        Level.Run(10);
        Assert.Equal(x, car.transform.position.x, 3);

        // A dead zone one unit behind the stopped car tips it within ten frames and removes it
        // within 220.
        cart.DeadZone(x - 1f);
        Level.Run(10);
        Assert.NotEqual(0f, car.transform.eulerAngles.z);
        Assert.True(RunUntil(() => !car, 220));

        var animator = dennis.GetComponent<Animator>();
        // Dennis shows DennisDragged. Moving the Platform-tagged crate away makes him
        // DennisNormal, and dropping it back untagged from above makes him DennisHurt.
        Assert.True(RunUntil(() => animator.State(0) == "DennisDragged", 60));
        crate.transform.position = new Vector2(5f, -5f);
        crate.GetComponent<Rigidbody2D>().isKinematic = true;
        Level.Run(2);
        Assert.Equal("DennisNormal", animator.State(0));
        crate.tag = "Untagged";
        crate.transform.position = new Vector2(0f, -5f);
        crate.GetComponent<Rigidbody2D>().isKinematic = false;
        Assert.True(RunUntil(() => animator.State(0) == "DennisHurt", 60));
    }
}
