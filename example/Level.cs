/*
 * Builds and runs one playable level with no graphics. Start clears the host, registers the scene
 * list and makes the shared ScriptableObject assets. It then hooks Build to every load of
 * "Level1", loads it and runs one frame. Build makes the scene objects again on each load and
 * wires them to the same static asset instances, so data kept in those assets outlasts a reload.
 * Run moves the host forward one frame at a time and stands in for clip events: it counts how long
 * each Animator has stayed in one state and, at clipFrames, sends the method that clipEvents maps
 * to that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part for the playable level "Level1": its assets, and its objects built as the scene
/// file would build them on each load. Frames are run here so that the animation events that the
/// game's clips would send reach the scripts.
/// </summary>
public static class Level
{
    /// <summary>
    /// Layer indices; each mask below is built by shifting 1 left by one of them, e.g. GroundLayer
    /// 6 gives 64.
    /// </summary>
    public const int GroundLayer = 6, PlayerLayer = 7, HookableLayer = 8, PlatformLayer = 9;

    /// <summary>
    /// Each pair is a defaults asset and a working copy; the scripts get the working copy, and
    /// ResetScriptableObjects gets both in Build.
    /// </summary>
    public static PlayerData playerDefaults, player;
    public static BooleanReference cutsceneDefault, cutscene;
    public static LoadScene sceneLoader;
    public static BasicEnemyData fishDefaults, fish;
    public static GameEvent finishLevel;
    public static SoundScriptableObject[] sounds, loopedSounds;
    /// <summary>
    /// Made once in MakeAssets and handed to components in Build, so every reload reuses the same
    /// prefab objects.
    /// </summary>
    static GameObject likePrefab, likeImagePrefab, particlesPrefab, attackEffectPrefab;

    /// <summary>Clip events: the method that the clip of a state calls on its object at its end.</summary>
    static readonly Dictionary<string, string> clipEvents = new Dictionary<string, string>
    {
        { "PlayerRespawn", "Respawn" },
        { "PlayerDeath", "CenterPlayer" },
        { "FishDeath", "DestroyObject" },
        { "JellyfishDeath", "DestroyObject" },
    };
    /// <summary>
    /// A state must stay current for this many further frames before its event is sent. A state
    /// first seen counts 0, so the event goes out on its 26th consecutive observed frame.
    /// </summary>
    const int clipFrames = 25;
    /// <summary>
    /// The state last seen per Animator and how many frames in a row it has been seen; only Start
    /// clears the entries.
    /// </summary>
    static readonly Dictionary<Animator, (string state, int frames)> playing = new Dictionary<Animator, (string, int)>();

    /// <summary>Starts the game on "Level1": a fresh world, the assets, then the level's first load.</summary>
    public static void Start()
    {
        // The host and the frame counts are wiped together, so no counts carry over from an
        // earlier world.
        Host.Clear();
        playing.Clear();
        SceneManager.SetBuildScenes("MainMenu", "Level1", "Loading3a", "CutScene4", "Loading4a", "Win");
        // Assets must exist before the load below, because Build reads these static fields.
        MakeAssets();
        // Build runs on every load of "Level1", not only the first, so a reload of the level
        // rebuilds all its objects.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Level1") Build();
        };
        SceneManager.LoadScene("Level1");
        // One frame is run at once, so the built objects have had a frame before anything else
        // happens.
        Run(1);
    }

    /// <summary>Runs frames one at a time, sending each clip's event once its state has played for the clip's length.</summary>
    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // The host frame runs first, so states played during it are counted in this same pass.
            Host.Frames(1);
            // The loop walks a copy of the scene list, because a sent method (such as
            // DestroyObject) can change the scene while the loop runs.
            foreach (var go in Host.Scene.ToList())
            {
                var animator = go.GetComponent<Animator>();
                if (!animator) continue;
                // Only layer 0 is counted; State gives null until the Animator has played
                // something.
                var state = animator.State(0);
                // An Animator not seen before gets the default tuple (null, 0). Its first non-null
                // state then counts 0, while a null state counts on from there.
                playing.TryGetValue(animator, out var last);
                var count = last.state == state ? last.frames + 1 : 0;
                playing[animator] = (state, count);
                // The test is for equality, not at least, so the event goes out once per unbroken
                // stay. For example, if "FishDeath" is played in frame n, DestroyObject is sent in
                // frame n+25. A state without an entry never sends anything, and leaving the state
                // and coming back restarts the count.
                if (count == clipFrames && state != null && clipEvents.TryGetValue(state, out var method)) go.SendMessage(method);
            }
        }
    }

    static void MakeAssets()
    {
        playerDefaults = ScriptableObject.CreateInstance<PlayerData>();
        playerDefaults.health = 3;
        playerDefaults.speed = 6f;
        playerDefaults.spawnPoint = new Vector2(0f, 1f);
        playerDefaults.defaultMaterial = new Material { name = "Default" };
        playerDefaults.blinkMaterial = new Material { name = "Blink" };
        // These four values are set by member name through Host.Set rather than by direct
        // assignment.
        Host.Set(playerDefaults, "jumpForce", 600f);
        Host.Set(playerDefaults, "jumpDuration", 0.3f);
        Host.Set(playerDefaults, "fallingGravity", 4f);
        Host.Set(playerDefaults, "maxGrappleDistance", 10f);
        player = ScriptableObject.CreateInstance<PlayerData>();
        // The working copy gets its starting values from the defaults through SetData.
        player.SetData(playerDefaults);

        cutsceneDefault = ScriptableObject.CreateInstance<BooleanReference>();
        cutsceneDefault.IsTrue = true;
        // The working cutscene flag is left at its initial value, while the default is set to
        // true; both go to ResetScriptableObjects.
        cutscene = ScriptableObject.CreateInstance<BooleanReference>();
        sceneLoader = ScriptableObject.CreateInstance<LoadScene>();

        fishDefaults = ScriptableObject.CreateInstance<BasicEnemyData>();
        fishDefaults.speed = 0.5f;
        fishDefaults.rotationSpeed = 0.2f;
        fishDefaults.range = 6f;
        fish = ScriptableObject.CreateInstance<BasicEnemyData>();
        fish.range = fishDefaults.range;
        finishLevel = ScriptableObject.CreateInstance<GameEvent>();

        // The order of the names is kept; each becomes one sound asset.
        sounds = Sounds("CameraOn", "MinusLife", "Damaged", "Bounce", "Scared", "Slapped", "EnemyDeath", "GameOver",
            "HookHit", "EnemyHit", "Grapple", "Pickup", "FishCharge", "FishAttack", "Speaker");
        loopedSounds = Sounds("BattLow");

        // Carries the same "Likes" tag as the Like boxes placed in Build.
        likePrefab = Host.Prefab("Like");
        likePrefab.tag = "Likes";
        likeImagePrefab = Host.Prefab("LikeImage");
        likeImagePrefab.AddComponent<Image>();
        particlesPrefab = Host.Prefab("Particles");
        particlesPrefab.AddComponent<ParticleSystem>();
        attackEffectPrefab = Host.Prefab("AttackEffect");
        attackEffectPrefab.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Makes one asset per name and gives the name to the asset, its soundName and its clip. The
    /// clip name is what AudioSource.heard records, so printed sounds appear under these names.
    /// </summary>
    static SoundScriptableObject[] Sounds(params string[] names)
    {
        return Array.ConvertAll(names, n =>
        {
            var s = ScriptableObject.CreateInstance<SoundScriptableObject>();
            s.name = n;
            s.soundName = n;
            s.clip = new AudioClip { name = n };
            return s;
        });
    }

    /// <summary>
    /// The position is a Vector2, so z is always 0; a caller that needs another z must set it
    /// afterwards, as Build does for the camera.
    /// </summary>
    public static GameObject Make(string name, Vector2 position, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A sprite with a box collider of the given size, tag and layer. With trigger set it senses
    /// overlaps instead of blocking.
    /// </summary>
    public static GameObject Box(string name, Vector2 center, Vector2 size, string tag, int layer, bool trigger)
    {
        var go = Make(name, center, typeof(SpriteRenderer));
        go.tag = tag;
        go.layer = layer;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The duration and listeners are reached by member name. A null callback adds no listener, so
    /// the loop callback is optional.
    /// </summary>
    public static Timer AddTimer(GameObject go, string name, float duration, int loops, UnityAction end, UnityAction loop = null)
    {
        var timer = go.AddComponent<Timer>();
        timer.timerName = name;
        timer.loopAmount = loops;
        Host.Set(timer, "duration", duration);
        if (end != null) Host.Get<UnityEvent>(timer, "onTimerEnd").AddListener(end);
        if (loop != null) Host.Get<UnityEvent>(timer, "onLoopEnd").AddListener(loop);
        return timer;
    }

    /// <summary>A fish: its patrol between two points, and its charge at the target, timed by "Charge" and "Cooldown".</summary>
    public static GameObject Fish(GameObject target, BasicEnemyData data, AudioManager audio, Vector2 position)
    {
        // The fish uses the hookable layer, so it falls inside grapple.hookableMask (1 << 8).
        var fishObject = Box("Fish", position, new Vector2(1f, 0.5f), "Enemy", HookableLayer, true);
        fishObject.AddComponent<Animator>();
        var body = fishObject.AddComponent<Rigidbody2D>();
        // No gravity, so the fish stays at its height; a drag of 3 slows its motion.
        body.gravityScale = 0f;
        body.drag = 3f;
        var patrol = fishObject.AddComponent<PointPatrol>();
        patrol.target = target;
        patrol.data = data;
        // Two patrol points 4 units on either side of the start; for (40, 3) they are (36, 3) and
        // (44, 3).
        patrol.patrolPoints = new List<Vector3> { position - new Vector2(4f, 0f), position + new Vector2(4f, 0f) };
        var attack = fishObject.AddComponent<ChargedAttack>();
        attack.target = target;
        attack.data = data;
        attack.chargeForce = 1000f;
        attack.audioManager = audio;
        // The charge timer lasts 1 s and the cooldown 2 s, both with 0 loops. Their end events
        // call the attack's Charge and Cooldown.
        AddTimer(fishObject, "Charge", 1f, 0, attack.Charge);
        AddTimer(fishObject, "Cooldown", 2f, 0, attack.Cooldown);
        return fishObject;
    }

    /// <summary>The level's objects, as its scene file holds them.</summary>
    static void Build()
    {
        var camera = Make("Main Camera", new Vector2(10f, 4f), typeof(Camera));
        camera.tag = "MainCamera";
        // Make dropped z, so the position is set again with z -10. With orthographicSize 10, the
        // camera's view spans y from -6 to 14 around y 4.
        camera.transform.position = new Vector3(10f, 4f, -10f);
        camera.GetComponent<Camera>().orthographicSize = 10f;

        // This component receives each defaults asset together with its working copy.
        var reset = Make("ResetScriptableObjects", Vector2.zero).AddComponent<ResetScriptableObjects>();
        reset.player = playerDefaults;
        reset.playerInstance = player;
        reset.boolean = cutsceneDefault;
        reset.booleanInstance = cutscene;
        reset.fish = fishDefaults;
        reset.fishInstances = new[] { fish };

        var audio = Make("Audio", Vector2.zero, typeof(AudioSource)).AddComponent<AudioManager>();
        audio.sounds = sounds;
        var looped = Make("LoopedAudio", Vector2.zero, typeof(AudioSource)).AddComponent<AudioManager>();
        // A second AudioManager with loop set, playing only the looped sounds, separate from the
        // one-shot manager.
        looped.loop = true;
        looped.sounds = loopedSounds;
        var bgm = Make("BGM", Vector2.zero).AddComponent<AudioSource>();
        bgm.clip = new AudioClip { name = "BGM" };
        bgm.loop = true;

        // the interface: health, score and likes display, game-over menu
        var canvas = Make("Canvas", Vector2.zero, typeof(RectTransform), typeof(Canvas));
        var health = Make("Health", Vector2.zero, typeof(RectTransform), typeof(Animator));
        health.transform.SetParent(canvas.transform);
        var score = Make("Score", Vector2.zero, typeof(RectTransform), typeof(TextMeshProUGUI));
        score.transform.SetParent(canvas.transform);
        var likesUI = Make("LikesUI", new Vector2(-5f, 12f), typeof(RectTransform), typeof(Image), typeof(Animator));
        likesUI.transform.SetParent(canvas.transform);
        var gameOver = Make("GameOver", Vector2.zero, typeof(RectTransform), typeof(Animator));
        gameOver.transform.SetParent(canvas.transform);
        Make("Background Image", Vector2.zero, typeof(RectTransform), typeof(Image)).transform.SetParent(gameOver.transform);
        var win = Make("WinImage", Vector2.zero, typeof(RectTransform), typeof(Image));
        win.transform.SetParent(canvas.transform);
        // An empty object that Triggers and the likes system both use as a parent.
        var particles = Make("Particles", Vector2.zero);

        // the world: ground, a hookable block, likes, spikes, the checkpoint, the star and the exit
        Box("Ground", new Vector2(50f, -0.5f), new Vector2(200f, 1f), "Ground", GroundLayer, false);
        // The only hookable block: it sits on HookableLayer but is not tagged.
        Box("HookBlock", new Vector2(4f, 7f), new Vector2(2f, 1f), "Untagged", HookableLayer, false);
        Box("Like", new Vector2(3f, 0.5f), new Vector2(0.5f, 0.5f), "Likes", 0, true);
        Box("Like", new Vector2(14f, 0.5f), new Vector2(0.5f, 0.5f), "Likes", 0, true);
        Box("Spawn", new Vector2(10f, 1f), new Vector2(0.5f, 2f), "Spawn", 0, true);
        // Unlike the other markers, the spikes are solid, not triggers.
        Box("Spikes", new Vector2(20f, 0.5f), new Vector2(1f, 1f), "Spikes", 0, false);
        Box("Star", new Vector2(30f, 0.5f), new Vector2(1f, 1f), "Star", 0, true);
        Box("Exit", new Vector2(60f, 1f), new Vector2(1f, 2f), "Exit", 0, true);

        // the player, its hook, aim cursor and highlight, and the camera that tracks it
        var p = Make("Player", Vector2.zero, typeof(SpriteRenderer), typeof(Animator), typeof(LineRenderer));
        p.tag = "Player";
        p.layer = PlayerLayer;
        var rb = p.AddComponent<Rigidbody2D>();
        // The body's gravity scale is 2; rotation is frozen so collisions can't tip it over.
        rb.gravityScale = 2f;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        p.AddComponent<BoxCollider2D>();
        // The joint won't set its own distance from the bodies' positions when connected; scripts
        // must set it.
        p.AddComponent<DistanceJoint2D>().autoConfigureDistance = false;
        var sprite = p.GetComponent<SpriteRenderer>();
        // The timer lasts 0.1 s per loop and has 10 loops. Each loop end calls InvulBlink, and the
        // final end clears invulnerability and restores the material.
        AddTimer(p, "Invul", 0.1f, 10, () =>
        {
            player.SetInvulnerable(false);
            player.ResetMaterial(sprite);
        }, () => player.InvulBlink(sprite));
        Make("pew", Vector2.zero, typeof(Animator)).transform.SetParent(p.transform);

        var hook = Make("Hook", Vector2.zero, typeof(SpriteRenderer));
        hook.GetComponent<SpriteRenderer>().size = new Vector2(0.5f, 0.5f);
        Make("Tak", Vector2.zero, typeof(Animator)).transform.SetParent(hook.transform);
        var cursor = Make("AimCursor", Vector2.zero, typeof(SpriteRenderer));
        var highlight = Make("Highlight", Vector2.zero).AddComponent<SpriteMask>();

        // The target is given the player's transform, and the virtual camera follows the target,
        // not the player.
        var target = Make("CameraTarget", Vector2.zero).AddComponent<PositionInBetweenMouse>();
        target.objTransform = p.transform;
        var trackcam = Make("TrackCam", Vector2.zero).AddComponent<CinemachineVirtualCamera>();
        trackcam.Follow = target.transform;

        var movement = p.AddComponent<MovementWithAcceleration>();
        Host.Set(movement, "horizontalDamping", 1.2f);
        Host.Set(movement, "maxVelocity", new Vector2(10f, 20f));
        Host.Set(movement, "leftCheck", new Vector2(-0.45f, -0.5f));
        Host.Set(movement, "rightCheck", new Vector2(0.45f, -0.5f));
        // The mask holds only layer 6 (value 64).
        Host.Set(movement, "groundLayer", (LayerMask)(1 << GroundLayer));
        Host.Set(movement, "player", player);
        Host.Set(movement, "showCutscene", cutscene);

        var grapple = p.AddComponent<Grapple>();
        grapple.showAim = true;
        grapple.cursorAngle = 90f;
        grapple.cursorDistance = 2f;
        grapple.force = 200f;
        grapple.swingForce = 0.2f;
        grapple.swingBoostMultiplier = 1.2f;
        grapple.grappleBoostForce = 500f;
        grapple.grappleSpeed = 15f;
        grapple.adjustSpeed = 4f;
        grapple.platformDetectionRadius = 1f;
        grapple.hookSprite = hook.GetComponent<SpriteRenderer>();
        grapple.aimCursor = cursor;
        grapple.aimColor = Color.white;
        grapple.hitColor = Color.red;
        // The masks are 1 << 8 = 256 for hookable objects and 1 << 9 = 512 for platforms. Nothing
        // built here uses PlatformLayer.
        grapple.hookableMask = 1 << HookableLayer;
        grapple.platformMask = 1 << PlatformLayer;
        grapple.highlight = highlight;
        grapple.player = player;
        grapple.audioManager = audio;
        grapple.showCutScene = cutscene;

        var timeline = Make("Timeline", Vector2.zero).AddComponent<PlayableDirector>();
        timeline.duration = 3.0;
        var triggers = p.AddComponent<Triggers>();
        // The value -20 is passed to Triggers as bottomBounds.
        triggers.bottomBounds = -20f;
        triggers.player = player;
        triggers.playerDefaultValues = playerDefaults;
        triggers.finishLevel = finishLevel;
        triggers.trackTarget = target;
        triggers.showCutscene = cutscene;
        triggers.timeline = timeline;
        triggers.healthAnimator = health.GetComponent<Animator>();
        triggers.sceneManager = sceneLoader;
        triggers.trackcam = trackcam;
        triggers.audioManager = audio;
        triggers.loopedAudio = looped;
        triggers.bgm = bgm;
        triggers.attackEffect = attackEffectPrefab;
        triggers.winImage = win;
        triggers.gameOverParent = gameOver;
        triggers.damagedParticleFX = particlesPrefab;
        triggers.particlesParent = particles;

        var likes = p.AddComponent<SingleCollectibleSystem>();
        likes.collectible = likePrefab;
        likes.collectibleImageObject = likeImagePrefab;
        likes.collectibleUI = likesUI;
        likes.collectibleParent = particles;
        likes.collectibleParticleFX = particlesPrefab;
        likes.audioManager = audio;
        likes.UIAnimator = likesUI.GetComponent<Animator>();
        likes.scoreUI = score.GetComponent<TextMeshProUGUI>();
        likes.player = player;
        p.AddComponent<KnockB>().knockbackForce = 3000;

        // A single fish at (40, 3) chases the player and uses the working fish data, which
        // ResetScriptableObjects also holds.
        Fish(p, fish, audio, new Vector2(40f, 3f));

        // the level's finish event shows the win image
        var listener = Make("FinishListener", Vector2.zero).AddComponent<GameEventListener>();
        // The listener's event and response are assigned by member name; the response is a fresh
        // UnityEvent made on each load.
        Host.Set(listener, "gameEvent", finishLevel);
        var response = new UnityEvent();
        // The listener's response shows the win image that Triggers also holds.
        response.AddListener(() => win.SetActive(true));
        Host.Set(listener, "response", response);
    }
}
