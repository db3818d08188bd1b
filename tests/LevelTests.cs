/*
 * Plays the loaded level frame by frame, using held keys and scene reloads, to check damage,
 * respawn and game over, god mode, the intro, the checkpoint, star and exit, the save camera and
 * likes. One further test builds a standalone BigCollect scene. Player, Data and Health are
 * properties, so each read looks the value up again; this matters because a reload replaces the
 * player object.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>Damage, death and respawn, level flow and likes, in the example's level.</summary>
public class LevelTests
{
    static GameObject Player => GameObject.FindWithTag("Player");
    static PlayerData Data => Level.player;
    static string Health => GameObject.Find("Health").GetComponent<Animator>().State(0);

    /// <summary>
    /// RunInto places the player two units left of the first object with the given tag, at y 0.5,
    /// and holds D to run it into that object.
    /// </summary>
    static void RunInto(string tag)
    {
        var target = GameObject.FindWithTag(tag).transform.position;
        Player.transform.position = new Vector2(target.x - 2f, 0.5f);
        Host.Hold(KeyCode.D);
    }

    [Fact]
    public void SpikesTakeTheLikesFirstThenHealthAndARespawnReloadsTheLevelAtTheSpawnPoint()
    {
        StartLevel();
        // With two likes banked, the first spike hit empties the score and leaves health at 3.
        Data.score = 2;
        RunInto("Spikes");
        Assert.True(RunUntil(() => Data.respawn));
        Assert.Equal((0, 3), (Data.score, Data.health));
        Assert.Single(GameObject.Find("Particles").GetComponentsInChildren<ParticleSystem>());
        Assert.Contains("Damaged", AudioSource.heard);
        Level.Run(1);
        Assert.Equal("PlayerRespawn", Player.GetComponent<Animator>().State(0));

        // The old player is kept so its destruction can be seen. The reloaded Level1 clears the
        // respawn flag and the cutscene, puts the new player at the spawn x, runs its Invul timer
        // and shows Health3.
        var old = Player;
        Host.Hold();
        Assert.True(RunUntil(() => !old));
        Level.Run(1);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.False(Data.respawn);
        Assert.False(Level.cutscene.IsTrue);
        Assert.Equal(Data.spawnPoint.x, Player.transform.position.x, 3);
        Assert.True(Player.GetComponent<Timer>().GetTimer("Invul").IsRunning());
        Assert.Equal("Health3", Health);

        AudioSource.heard.Clear();
        // With no likes left, the second hit costs a life instead and plays MinusLife.
        RunInto("Spikes");
        Assert.True(RunUntil(() => Data.respawn));
        Assert.Equal(2, Data.health);
        Host.Hold();
        Assert.True(RunUntil(() => Health == "Health2"));
        Assert.Contains("MinusLife", AudioSource.heard);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheFishsTouchAndAFallBelowTheBoundsHurt()
    {
        StartLevel();
        var fish = GameObject.Find("Fish");
        Player.transform.position = fish.transform.position;
        Level.Run(1);
        Assert.Equal(2, Data.health);
        Assert.True(Data.respawn);
        Assert.Contains("Scared", AudioSource.heard);

        StartLevel();
        (Data.score, Data.saved) = (3, true);
        // Moving the player to x -60 ends in a respawn that takes the three likes and one health,
        // even with saved set. Level1 then returns with the player above y -1.
        Player.transform.position = new Vector2(-60f, 0f);
        Assert.True(RunUntil(() => Data.respawn));
        Assert.Equal((0, 2), (Data.score, Data.health));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Level1" && Player.transform.position.y > -1f));
    }

    [Fact]
    public void HurtOnceSavedTheStarThePlayerStaysAndBlinks()
    {
        StartLevel();
        // With saved set, damage does not respawn: health drops, the player becomes invulnerable
        // and plays PlayerDamaged. A second hit reaches Health1, plays Sound_BattLow and, within
        // 20 frames, swaps in the blink material.
        Data.saved = true;
        Player.GetComponent<Triggers>().Damaged();
        Assert.False(Data.respawn);
        Assert.Equal(2, Data.health);
        Assert.True(Data.invulnerable);
        Assert.Equal("PlayerDamaged", Player.GetComponent<Animator>().State(0));
        Assert.Equal("Health2", Health);
        Player.GetComponent<Triggers>().Damaged();
        Assert.Equal("Health1", Health);
        Assert.True(GameObject.Find("Sound_BattLow").GetComponent<AudioSource>().isPlaying);
        Assert.True(RunUntil(() => Player.GetComponent<SpriteRenderer>().material == Level.playerDefaults.blinkMaterial, 20));
    }

    [Fact]
    public void AtHealthZeroTheGameIsOver()
    {
        StartLevel();
        // From 1 health, one hit plays the death animation, shows Health0, disables movement and
        // grapple, stops BGM, and has already reset Data.health to 3.
        Data.health = 1;
        Player.GetComponent<Triggers>().Damaged();
        Assert.Equal("PlayerDeath", Player.GetComponent<Animator>().State(0));
        Assert.Equal("Health0", Health);
        Assert.Contains("GameOver", AudioSource.heard);
        Assert.False(Player.GetComponent<MovementWithAcceleration>().enabled);
        Assert.False(Player.GetComponent<Grapple>().enabled);
        Assert.Equal(3, Data.health);
        Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
        // The GameOver object appears only after some frames, showing GameOverMenu, and the scene
        // does not change.
        Assert.False(GameObject.Find("GameOver"));
        Assert.True(RunUntil(() => GameObject.Find("GameOver")));
        Assert.Equal("GameOverMenu", GameObject.Find("GameOver").GetComponent<Animator>().State(0));
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GodModeTakesNoDamageAndTheGrapplingPlayerKillsEnemies()
    {
        StartLevel();
        // Holding G turns on god mode, with invulnerability and a yellow tint. Touching the fish
        // then kills it without damage, and touching a like logs no error.
        Host.Hold(KeyCode.G);
        Level.Run(1);
        Assert.True(Data.god && Data.invulnerable);
        Assert.Equal(Color.yellow, Player.GetComponent<SpriteRenderer>().color);
        var fish = GameObject.Find("Fish");
        Player.transform.position = fish.transform.position;
        Level.Run(1);
        Assert.Equal(3, Data.health);
        Assert.Equal("FishDeath", fish.GetComponent<Animator>().State(0));
        Player.transform.position = GameObject.FindWithTag("Likes").transform.position;
        Level.Run(1);
        Assert.Empty(Host.errors);
        // Keys are released for a frame so that the next G is a fresh press, which turns god mode
        // off and the tint back to white.
        Host.Hold();
        Level.Run(1);
        Host.Hold(KeyCode.G);
        Level.Run(1);
        Assert.False(Data.god);
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().color);

        StartLevel();
        fish = GameObject.Find("Fish");
        Player.transform.position = new Vector2(fish.transform.position.x, 0.5f);
        Aim(fish.transform.position);
        Level.Run(1);
        Host.Hold(KeyCode.Mouse0);
        Level.Run(1);
        Assert.True(Data.swinging);
        Assert.Contains("EnemyHit", AudioSource.heard);
        // Pulling with Space while the fish is hooked kills it without damage: its collider goes
        // off, it plays FishDeath, EnemyDeath is heard, and it is then destroyed.
        Host.Hold(KeyCode.Mouse0, KeyCode.Space);
        Assert.True(RunUntil(() => !fish.GetComponent<Collider2D>().enabled, 100));
        Assert.Equal(3, Data.health);
        Assert.Equal("FishDeath", fish.GetComponent<Animator>().State(0));
        Assert.Contains("EnemyDeath", AudioSource.heard);
        Assert.True(RunUntil(() => !fish));
        Host.Hold(KeyCode.G);
        Level.Run(1);
        Player.transform.position = GameObject.FindWithTag("Star").transform.position;
        Level.Run(1);
        Assert.True(Data.god && Data.saved);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheIntroPlaysOnAFirstLoadEndsByItselfAndESkipsIt()
    {
        // Level.Start keeps the intro: the timeline plays, TrackCam follows the star at priority
        // 1, and only CameraOn is heard.
        Level.Start();
        var timeline = GameObject.Find("Timeline").GetComponent<PlayableDirector>();
        var trackcam = GameObject.Find("TrackCam").GetComponent<CinemachineVirtualCamera>();
        Level.Run(1);
        Assert.Equal(PlayState.Playing, timeline.state);
        Assert.Equal(GameObject.FindWithTag("Star").transform, trackcam.Follow);
        Assert.Equal(1, trackcam.Priority);
        Assert.Equal(new[] { "CameraOn" }, AudioSource.heard);
        // The intro still runs at frame 141 and is paused by frame 151, handing the camera back at
        // priority 10 and ending the cutscene.
        Level.Run(140);
        Assert.Equal(PlayState.Playing, timeline.state);
        Level.Run(10);
        Assert.Equal(PlayState.Paused, timeline.state);
        Assert.Equal(10, trackcam.Priority);
        Assert.False(Level.cutscene.IsTrue);

        // OnOffCut.OnCutScene sets the shared cutscene flag. Replaying the timeline and pressing E
        // skips it, pausing the timeline and pointing TrackCam at CameraTarget.
        var signals = new GameObject("Signals").AddComponent<OnOffCut>();
        signals.showCutScene = Level.cutscene;
        signals.OnCutScene();
        Assert.True(Level.cutscene.IsTrue);
        trackcam.Priority = 1;
        timeline.Play();
        Host.Hold(KeyCode.E);
        Level.Run(1);
        Assert.Equal(PlayState.Paused, timeline.state);
        Assert.Equal(10, trackcam.Priority);
        Assert.Equal(GameObject.Find("CameraTarget").transform, trackcam.Follow);
        Assert.False(Level.cutscene.IsTrue);
    }

    [Fact]
    public void TheCheckpointTheStarAndTheExitMoveTheLevelOn()
    {
        StartLevel();
        GameObject check = null;
        Host.Build(() =>
        {
            check = Level.Make("CheckSaved", Vector2.zero, typeof(SpriteRenderer));
            check.GetComponent<SpriteRenderer>().enabled = false;
            check.AddComponent<CheckSaved>().playerInstanced = Data;
        });
        RunInto("Spawn");
        // Passing the Spawn object moves the spawn point past x 8 at ground height 0.5, while the
        // CheckSaved sprite stays hidden.
        Assert.True(RunUntil(() => Data.spawnPoint.x > 8f));
        Assert.Equal(0.5f, Data.spawnPoint.y, 1);
        Assert.False(check.GetComponent<SpriteRenderer>().enabled);

        var star = GameObject.FindWithTag("Star");
        RunInto("Star");
        // Taking the star sets saved, hides the star, and one frame later loads Loading3a with
        // saved kept.
        Assert.True(RunUntil(() => Data.saved));
        Assert.False(star.activeSelf);
        Level.Run(1);
        Assert.Equal("Loading3a", SceneManager.GetActiveScene().name);
        Assert.True(Data.saved);

        // A fresh load of Level1 clears saved and the score and plays the intro again, which E
        // skips.
        Data.score = 5;
        SceneManager.LoadScene("Level1");
        Level.Run(2);
        Assert.False(Data.saved);
        Assert.Equal(0, Data.score);
        Assert.True(Level.cutscene.IsTrue);
        Host.Hold(KeyCode.E);
        Level.Run(1);
        Data.saved = true;
        var finished = false;
        var listener = GameObject.Find("FinishListener").GetComponent<GameEventListener>();
        // The listener's response event is fetched by field name with Host.Get. The added handler
        // records whether WinImage exists when the event fires.
        Host.Get<UnityEngine.Events.UnityEvent>(listener, "response").AddListener(() => finished = GameObject.Find("WinImage"));
        RunInto("Exit");
        // The player is captured in a local so that the later check is on this object, not on
        // whatever Player finds after the scene changes.
        var player = Player;
        Assert.True(RunUntil(() => !player));
        Assert.True(finished);
        Assert.False(Data.saved);
        Assert.Equal("CutScene4", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheSaveCamStopsThePlayerAndTakesTheCamera()
    {
        StartLevel();
        GameObject saveCam = null;
        Host.Build(() =>
        {
            saveCam = Level.Box("SaveCam", new Vector2(6f, 1f), new Vector2(1f, 2f), "SaveCam", 0, true);
            saveCam.AddComponent<CinemachineVirtualCamera>().Priority = 1;
            saveCam.AddComponent<Animator>();
        });
        RunInto("SaveCam");
        // Entering the SaveCam box switches its collider off, stops the player's movement, raises
        // the camera priority from 1 to 11, plays Pathcam Savecam and holds x velocity at 0.
        Assert.True(RunUntil(() => !saveCam.GetComponent<Collider2D>().enabled));
        Assert.False(Player.GetComponent<MovementWithAcceleration>().enabled);
        Assert.Equal(11, saveCam.GetComponent<CinemachineVirtualCamera>().Priority);
        Assert.Equal("Pathcam Savecam", saveCam.GetComponent<Animator>().State(0));
        Level.Run(5);
        Assert.Equal(0f, Player.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void ALikeFliesToTheScoreDisplayAndThenCounts()
    {
        StartLevel();
        var like = GameObject.FindWithTag("Likes");
        RunInto("Likes");
        // The like vanishes and plays Pickup, but the score counts only after a LikeImage clone,
        // added as Canvas's last child, flies toward LikesUI.
        Assert.True(RunUntil(() => !like));
        Assert.Contains("Pickup", AudioSource.heard);
        Assert.Equal(0, Data.score);
        var canvas = GameObject.Find("Canvas").transform;
        var image = canvas.GetChild(canvas.childCount - 1);
        Assert.Equal("LikeImage(Clone)", image.name);
        Host.Hold();
        Level.Run(25);
        var ui = GameObject.Find("LikesUI").transform.position;
        Assert.True(Vector3.Distance(image.position, ui) < Vector3.Distance(like.transform.position, ui));
        // Arrival sets the score to 1 within 40 frames, shows "1", shakes LikesUI, and removes the
        // image one frame later.
        Assert.True(RunUntil(() => Data.score == 1, 40));
        Assert.Equal("1", GameObject.Find("Score").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("CollectibleShake", GameObject.Find("LikesUI").GetComponent<Animator>().State(0));
        Level.Run(1);
        Assert.False(image);
    }

    [Fact]
    public void ABigLikeEnteringBigCollectSpawnsItsLikesOneEveryDelay()
    {
        Host.Clear();
        var like = Host.Prefab("Like");
        like.tag = "Likes";
        GameObject parent = null, small = null, big = null;
        Host.Build(() =>
        {
            parent = new GameObject("Likes");
            var collect = Level.Box("BigCollect", Vector2.zero, new Vector2(2f, 2f), "Untagged", 0, true).AddComponent<BigCollect>();
            collect.collectible = like;
            collect.Parent = parent;
            collect.number = 3;
            collect.delay = 0.5f;
            small = Level.Box("Small", new Vector2(0f, -3f), Vector2.one, "Likes", 0, false);
            big = Level.Box("Big", new Vector2(3f, 0f), Vector2.one, "Likes", 0, false);
            big.transform.localScale = new Vector3(2f, 2f, 1f);
            foreach (var go in new[] { small, big }) go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        });
        // The small Likes box moving up through BigCollect spawns nothing in 40 frames; only the
        // big one, at scale 2, starts spawning.
        small.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 5f);
        Level.Run(40);
        Assert.Equal(0, parent.transform.childCount);

        big.GetComponent<Rigidbody2D>().velocity = new Vector2(-5f, 0f);
        // With a delay of 0.5, the second like comes 21 to 30 frames after the first. A number of
        // 3 caps the count at three even after 100 more frames.
        Assert.True(RunUntil(() => parent.transform.childCount == 1, 60));
        Level.Run(20);
        Assert.Equal(1, parent.transform.childCount);
        Level.Run(10);
        Assert.Equal(2, parent.transform.childCount);
        Level.Run(100);
        Assert.Equal(3, parent.transform.childCount);
    }
}
