using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The angler boss fight and the chase boss.</summary>
public class BossTests
{
    public BossTests() { Host.Clear(); }

    static T Add<T>(string name, Vector2 position, params System.Type[] with) where T : Component
    {
        return Level.Make(name, position, with).AddComponent<T>();
    }

    static AudioSource Sound(string name)
    {
        var source = Add<AudioSource>(name, Vector2.zero);
        source.clip = new AudioClip { name = name };
        return source;
    }

    static GameObject Debris(string name)
    {
        var prefab = Host.Prefab(name);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Rigidbody2D>();
        var debris = prefab.AddComponent<DebrisBehaviour>();
        debris.one = new Sprite();
        debris.torque = 100;
        return prefab;
    }

    [Fact]
    public void TheAnglerBossFightFromItsIntroToItsDeath()
    {
        Random.InitState(3);
        SceneManager.SetBuildScenes("Boss", "Loading4a");
        var cutscene = ScriptableObject.CreateInstance<BooleanReference>();
        var sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        GameObject player = null, car = null;
        Boss boss = null;
        BossEvent be = null;
        CameraFeedBacks feedback = null;
        Wall wall = null;
        HealthBar bar = null;
        TargetIndicator indicator = null;
        Host.Build(() =>
        {
            player = Level.Box("Player", Vector2.zero, Vector2.one, "Player", 7, false);
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            player.AddComponent<KnockB>().knockbackForce = 3000;
            wall = Level.Box("Wall", new Vector2(8f, 0f), new Vector2(1f, 20f), "SolidWall", 0, true).AddComponent<Wall>();
            (wall.full, wall.half, wall.low) = (sprites[0], sprites[1], sprites[2]);
            wall.GetComponent<SpriteRenderer>().sprite = sprites[0];
            car = Level.Box("ParkedCar", new Vector2(14f, 0f), Vector2.one, "Destructables", 0, false);
            car.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            car.AddComponent<ParkedCar>();

            bar = Add<HealthBar>("BossBar", Vector2.zero, typeof(Slider));
            (bar.gainSpd, bar.dropSpd, bar.flashTime) = (1f, 2f, 0.1f);
            Level.Make("Fill", Vector2.zero, typeof(RectTransform), typeof(Image)).transform.SetParent(bar.transform);
            var bossObject = Level.Box("Boss", new Vector2(20f, 0f), new Vector2(2f, 2f), "Boss", 0, true);
            bossObject.SetActive(false);
            bossObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            bossObject.AddComponent<LineRenderer>();
            boss = bossObject.AddComponent<Boss>();
            boss.ani = bossObject.AddComponent<Animator>();
            (boss.healthBar, boss.wall, boss.introPos) = (bar, wall.transform, new Vector2(20f, 0f));
            (boss.maxBounds, boss.minBounds) = (new Vector2(30f, 10f), new Vector2(9f, -10f));
            (boss.decisionCD, boss.atkCD, boss.chargeCD, boss.floatCD) = (1f, 1.5f, 1f, 1f);
            (boss.atkForce, boss.knockForce) = (20000f, 500f);
            indicator = Add<TargetIndicator>("Indicator", new Vector2(0f, 3f));
            indicator.target = bossObject.transform;
            Level.Make("Arrow", Vector2.zero, typeof(SpriteRenderer)).transform.SetParent(indicator.transform);

            var ui = Level.Make("UI", Vector2.zero, typeof(RectTransform));
            Image Image(string name) => Add<Image>(name, Vector2.zero, typeof(RectTransform));
            var bars = Add<BlackBars>("BlackBars", Vector2.zero);
            (bars.topBar, bars.botBar, bars.displacement) = (Image("Top").transform, Image("Bottom").transform, 2f);
            be = Add<BossEvent>("BossEvent", Vector2.zero);
            (be.boss, be.trigger1) = (boss, Level.Make("Trigger", new Vector2(5f, 0f)).transform);
            be.BossChatBox = Level.Make("ChatBox", Vector2.zero);
            var texts = Enumerable.Range(1, 6).Select(i => Level.Make("BossText" + i, Vector2.zero)).ToArray();
            (be.BossText1, be.BossText2, be.BossText3, be.BossText4, be.BossText5, be.BossText6) = (texts[0], texts[1], texts[2], texts[3], texts[4], texts[5]);

            var cam = Level.Make("Main Camera", new Vector2(0f, 3f), typeof(Camera));
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographicSize = 10f;
            feedback = cam.AddComponent<CameraFeedBacks>();
            (feedback.skip, feedback.whiteFlash, feedback.blackFade, feedback.centerBlack) = (Image("Skip"), Image("Flash"), Image("Fade"), Image("CenterBlack"));
            (feedback.bossInPic, feedback.bossCard) = (Image("BossPic").transform, Image("BossCard").transform);
            (feedback.centerBlack.transform.localPosition, feedback.bossCard.localPosition) = (new Vector3(0f, 500f), new Vector3(-1000f, 0f));
            (feedback.boss, feedback.bossBar, feedback.bb, feedback.be, feedback.cutscene) = (bossObject, bar.gameObject, bars, be, cutscene);
            (feedback.roar, feedback.cameraSound, feedback.Explosion, feedback.ActionMusic, feedback.wallBang) = (Sound("Roar"), Sound("Camera"), Sound("Explosion"), Sound("Action"), Sound("WallBang"));
            (feedback.smallDebris, feedback.bigDebris) = (Debris("Small"), Debris("Big"));
            (feedback.maxBound, feedback.minBound, feedback.bossIntro) = (new Vector2(50f, 20f), new Vector2(-50f, -20f), new Vector3(20f, 3f, -10f));
            var focus = cam.AddComponent<CameraFocus>();
            (focus.player, focus.wall, focus.zoomStep) = (player.transform, wall.transform, 1f);
            (be.cam, boss.be) = (feedback, be);
        });
        Level.Run(60);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Equal(3f, bar.GetComponent<Slider>().value);

        player.transform.position = new Vector2(6f, 0f);
        Level.Run(40);
        Assert.True(boss.gameObject.activeSelf && cutscene.IsTrue);
        Assert.True(feedback.whiteFlash.enabled && feedback.skip.enabled);
        Assert.Equal(new[] { "Action", "Explosion", "Roar" }, AudioSource.heard);
        Assert.True(RunUntil(() => GameObject.Find("Big(Clone)"), 60));
        Assert.Equal(9, Host.Scene.Count(go => go.name.EndsWith("(Clone)")));
        Assert.True(RunUntil(() => feedback.GetComponent<Camera>().orthographicSize == 1f, 150));
        Assert.True(RunUntil(() => feedback.bb.topBar.localPosition.y < -1.9f, 300));
        Assert.True(RunUntil(() => feedback.centerBlack.transform.localPosition == Vector3.zero, 200));
        Assert.True(RunUntil(() => feedback.bossCard.localPosition == Vector3.zero, 200));
        Assert.True(RunUntil(() => be.bossInText, 200));
        Assert.False(feedback.bossCard.gameObject.activeSelf || cutscene.IsTrue);
        Assert.Equal(10f, feedback.GetComponent<Camera>().orthographicSize);

        Level.Run(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(be.BossChatBox.activeSelf);
        for (int page = 1; page <= 4; page++)
        {
            Host.Hold(KeyCode.E);
            Level.Run(1);
            Host.Hold();
            Level.Run(1);
            Assert.Equal(page == 4, boss.CheckEntrance() == false);
        }
        Assert.Equal(1f, Time.timeScale);
        Assert.True(be.BossText4.activeSelf);
        Level.Run(1);
        Assert.True(indicator.transform.GetChild(0).gameObject.activeSelf);
        Assert.InRange(indicator.transform.eulerAngles.z, 350f, 353f);

        Assert.True(RunUntil(() => !car.GetComponent<Collider2D>().enabled, 600));
        Assert.Equal(RigidbodyConstraints2D.None, car.GetComponent<Rigidbody2D>().constraints);
        Assert.True(RunUntil(() => wall.GetComponent<SpriteRenderer>().sprite == sprites[1], 300));
        Level.Run(1);
        Assert.Equal(30f, boss.GetComponent<Rigidbody2D>().velocity.x, 3); // the wall's push and the knock, both away from the wall
        Assert.Contains("WallBang", AudioSource.heard);
        Assert.InRange(feedback.transform.position.x, 5f, 9f);
        Assert.True(RunUntil(() => bar.GetComponent<Slider>().value == 2f, 50));
        Assert.True(RunUntil(() => wall.GetComponent<SpriteRenderer>().sprite == sprites[2], 900));
        Assert.True(RunUntil(() => bar.transform.GetChild(0).GetComponent<Image>().color == Color.white, 30));
        Assert.True(RunUntil(() => be.bossInText, 900));
        for (int page = 4; page <= 6; page++)
        {
            Host.Hold(KeyCode.E);
            Level.Run(1);
            Host.Hold();
            Level.Run(1);
        }
        Assert.Equal("Angler Death", boss.ani.State(0));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Loading4a", 300));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EWhileTheBossComesInSkipsItsIntro()
    {
        var cutscene = ScriptableObject.CreateInstance<BooleanReference>();
        CameraFeedBacks feedback = null;
        BossEvent be = null;
        Host.Build(() =>
        {
            Level.Box("Player", Vector2.zero, Vector2.one, "Player", 7, false);
            var bossObject = Level.Box("Boss", new Vector2(20f, 0f), Vector2.one, "Boss", 0, true);
            bossObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            bossObject.AddComponent<LineRenderer>();
            bossObject.AddComponent<Boss>().introPos = new Vector2(25f, 1f);
            var cam = Level.Make("Main Camera", Vector2.zero, typeof(Camera));
            cam.tag = "MainCamera";
            feedback = cam.AddComponent<CameraFeedBacks>();
            (feedback.skip, feedback.whiteFlash, feedback.centerBlack) = (Add<Image>("Skip", Vector2.zero), Add<Image>("Flash", Vector2.zero), Add<Image>("Black", Vector2.zero));
            (feedback.bossInPic, feedback.bossCard) = (Level.Make("Pic", Vector2.zero).transform, Level.Make("Card", Vector2.zero).transform);
            be = Add<BossEvent>("BossEvent", Vector2.zero);
            var bars = Add<BlackBars>("Bars", Vector2.zero);
            (bars.topBar, bars.botBar) = (Level.Make("Top", Vector2.zero).transform, Level.Make("Bottom", Vector2.zero).transform);
            (feedback.boss, feedback.bossBar, feedback.bb, feedback.be, feedback.cutscene) = (bossObject, Level.Make("Bar", Vector2.zero), bars, be, cutscene);
            (feedback.roar, feedback.Explosion, feedback.ActionMusic) = (Sound("Roar"), Sound("Explosion"), Sound("Action"));
            (feedback.smallDebris, feedback.bigDebris) = (Debris("Small"), Debris("Big"));
        });
        Level.Run(1);
        feedback.OffPlayer();
        var at = feedback.transform.position;
        feedback.WeakFB();
        feedback.ChargeSeq();
        Level.Run(60);
        Assert.True(at == feedback.transform.position); // the shakes end where they began
        feedback.BossIntro();
        Level.Run(30);
        Host.Hold(KeyCode.E);
        Level.Run(1);
        Assert.True(be.bossInText);
        Assert.False(cutscene.IsTrue || feedback.whiteFlash.enabled || feedback.skip.enabled);
        Assert.Equal(new Vector3(25f, 1f), feedback.boss.transform.position);
        Assert.True(feedback.ActionMusic.isPlaying);
        Assert.True(feedback.WallCam());
    }

    [Fact]
    public void TheChaseBossWaitsForTheSavedStarChasesStopsAndComesBack()
    {
        var data = ScriptableObject.CreateInstance<PlayerData>();
        GameObject player = null, bossObject = null;
        Host.Build(() =>
        {
            player = Level.Box("Player", new Vector2(95f, 0f), Vector2.one, "Player", 7, false);
            player.AddComponent<Rigidbody2D>().isKinematic = true;
            bossObject = Level.Box("ChaseBoss", new Vector2(110f, 0f), new Vector2(2f, 2f), "Boss", 0, true);
            bossObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            var start = bossObject.AddComponent<BossStart>();
            var b1 = bossObject.AddComponent<BossBehaviour1>();
            (b1.cooldown, b1.lowSpd, b1.midSpd, b1.farSpd, b1.windSpd) = (3f, 300f, 500f, 800f, 100f);
            var b2 = bossObject.AddComponent<BossBehaviour2>();
            (b2.lowSpd, b2.midSpd, b2.topSpd, b2.chargeSpd, b2.cooldown) = (300f, 400f, 600f, 2000f, 2f);
            Transform Point(string name, float x) => Level.Make(name, new Vector2(x, 0f), typeof(SpriteRenderer)).transform;
            (start.startPoint, start.endPoint, start.startPoint2, start.spawn2) = (Point("Start", 90f), Point("End", 20f), Point("Start2", 10f), Point("Spawn2", 40f));
            start.playerInstance = data;
        });
        var body = bossObject.GetComponent<Rigidbody2D>();
        player.transform.position = new Vector2(85f, 0f);
        Level.Run(200);
        Assert.False(bossObject.GetComponent<SpriteRenderer>().enabled || GameObject.Find("Start").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(110f, bossObject.transform.position.x);

        data.saved = true;
        Level.Run(2);
        Assert.True(bossObject.GetComponent<SpriteRenderer>().enabled && bossObject.GetComponent<Collider2D>().enabled);
        var shown = Time.time;
        Level.Run(10);
        Assert.Equal(-10f, body.velocity.x, 3);
        Assert.True(RunUntil(() => body.velocity.x > -5f, 200)); // the first charge winds up its cooldown after the boss appears
        Assert.InRange(Time.time - shown, 3f, 3.1f);
        player.transform.position = new Vector2(150f, 0f);
        Level.Run(1);
        Assert.Equal(180f, bossObject.transform.position.x, 0);
        player.transform.position = new Vector2(85f, 0f);
        Assert.True(RunUntil(() => body.velocity.x < -40f, 300));

        player.transform.position = new Vector2(25f, 0f);
        Assert.True(RunUntil(() => !bossObject.GetComponent<BossBehaviour1>().enabled, 300));
        Assert.Equal(20f, bossObject.transform.position.x);
        Assert.False(bossObject.GetComponent<Collider2D>().enabled);

        player.transform.position = new Vector2(5f, 0f);
        Level.Run(1);
        Assert.True(bossObject.GetComponent<BossBehaviour2>().enabled && bossObject.GetComponent<Collider2D>().enabled);
        Assert.Equal(40f, bossObject.transform.position.x);
        Level.Run(3);
        Assert.True(body.velocity.x < 0f);
        Assert.True(RunUntil(() => body.velocity.x < -39f, 300));
        Assert.True(RunUntil(() => body.velocity.x > -39f, 100));
        var ended = Time.time;
        Assert.True(RunUntil(() => Mathf.Abs(body.velocity.x) > 39f, 400));
        Assert.True(body.velocity.x > 39f && Time.time - ended >= 2f);
    }
}
