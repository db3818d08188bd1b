/*
 * Drives one frame-stepped run through camera and effect components placed in the loaded level:
 * the camera target, a parallax background, a scrolling rope material, an animated frame, a
 * hit-stop effect and black bars. Each block reads state left by the one before it, so the steps
 * must run in this order.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Camera and effects, in the example's level.</summary>
public class EffectTests
{
    [Fact]
    public void CameraTargetParallaxMaterialsFramesHitStopAndBlackBars()
    {
        Level.Start();
        var player = GameObject.FindWithTag("Player");
        var camera = GameObject.Find("Main Camera").transform;
        var effect = Host.Prefab("Effect");
        GameObject layer = null, rope = null, frame = null, bars = null;
        AtkFB hitStop = null;
        Host.Build(() =>
        {
            layer = Level.Make("Background", new Vector2(0f, 2f), typeof(SpriteRenderer));
            layer.GetComponent<SpriteRenderer>().size = new Vector2(20f, 10f);
            var parallax = layer.AddComponent<Parallax>();
            (parallax.x, parallax.y, parallax.speedMultiplierX, parallax.speedMultiplierY) = (true, true, 0.5f, 0.25f);
            rope = Level.Make("Rope", Vector2.zero, typeof(LineRenderer), typeof(AnimatedMaterial));
            frame = Level.Make("Seaweed", Vector2.zero, typeof(Animator));
            frame.GetComponent<Animator>().Play("Sway");
            frame.AddComponent<RandomFrame>();
            hitStop = Level.Make("Hit", Vector2.zero).AddComponent<AtkFB>();
            hitStop.attackEffect = effect;
            bars = Level.Make("Bars", Vector2.zero);
            var black = bars.AddComponent<BlackBars>();
            (black.topBar, black.botBar, black.displacement) = (Level.Make("Top", new Vector2(0f, 6f)).transform, Level.Make("Bot", new Vector2(0f, -6f)).transform, 2f);
        });
        Aim(new Vector2(10f, 8f));
        Level.Run(2);
        var target = GameObject.Find("CameraTarget").transform.position;
        // The camera target sits at the midpoint between the player and the aim point (10, 8), to
        // within 0.1.
        Assert.True(Vector2.Distance(((Vector2)player.transform.position + new Vector2(10f, 8f)) / 2f, target) < 0.1f);
        Assert.Equal(new Vector3(5f, 3f), layer.transform.position);
        // Moving the camera far to the right must carry the parallax layer to its expected
        // position after a single frame.
        camera.position = new Vector3(90f, 4f, -10f);
        Level.Run(1);
        Assert.Equal(new Vector3(125f, 3f), layer.transform.position);

        var offset = rope.GetComponent<LineRenderer>().material;
        Level.Run(10);
        // The offset is 0.25 after ten frames and 0.5 after ten more, so it advances an even 0.025
        // per frame along x and not at all along y.
        Assert.Equal(new Vector2(0.25f, 0f), offset.GetTextureOffset("_MainTex"));
        Level.Run(10);
        Assert.Equal(new Vector2(0.5f, 0f), offset.GetTextureOffset("_MainTex"));
        var sway = frame.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        Assert.True(sway.IsName("Sway") && sway.normalizedTime > 0f);

        // Calling AttackFB directly freezes time at once and spawns the effect clone. Five frames
        // later time runs again, and the clone is gone within eight more frames.
        hitStop.AttackFB();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("Effect(Clone)"));
        Level.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RunUntil(() => !GameObject.Find("Effect(Clone)"), 8));
        player.GetComponent<Triggers>().attackEffect = effect;
        // The player's Triggers gives the same freeze and recovery when it is handed an object.
        player.GetComponent<Triggers>().AttackFB(bars);
        Assert.Equal(0f, Time.timeScale);
        Level.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RunUntil(() => !GameObject.Find("Effect(Clone)"), 8));

        bars.GetComponent<BlackBars>().active = true;
        // With a displacement of 2, the bars move from ±6 to ±4 after 51 frames while active. The
        // top bar then returns to exactly 6 within 110 more frames.
        Level.Run(51);
        Assert.Equal(4f, GameObject.Find("Top").transform.localPosition.y, 2);
        Assert.Equal(-4f, GameObject.Find("Bot").transform.localPosition.y, 2);
        Assert.True(RunUntil(() => GameObject.Find("Top").transform.localPosition.y == 6f, 110));
    }
}
