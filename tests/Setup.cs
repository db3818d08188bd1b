using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one world shared by all tests: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests do as the player and the host: play the level, run frames, aim, hear.</summary>
static class Play
{
    /// <summary>The level from its start, the intro skipped with E, the player on the ground.</summary>
    internal static void StartLevel()
    {
        Level.Start();
        // Holding E for five frames skips the intro; the twenty frames after release let the
        // player land.
        Host.Hold(KeyCode.E);
        Level.Run(5);
        Host.Hold();
        Level.Run(20);
        // Start-up sounds are dropped so a test hears only its own.
        AudioSource.heard.Clear();
    }

    internal static bool RunUntil(Func<bool> done, int frames = 200)
    {
        // done is checked before each frame, so a condition already true runs no frame.
        for (int i = 0; i < frames && !done(); i++) Level.Run(1);
        return done();
    }

    internal static void Aim(Vector2 world)
    {
        // Viewport runs 0 to 1; scaling by screen size gives pixels.
        var view = Camera.main.WorldToViewportPoint(world);
        Host.Mouse(new Vector3(view.x * Screen.width, view.y * Screen.height));
    }

    internal static AudioManager Audio(params string[] names)
    {
        var audio = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioManager>();
        audio.sounds = Array.ConvertAll(names, n =>
        {
            var s = ScriptableObject.CreateInstance<SoundScriptableObject>();
            s.soundName = n;
            s.clip = new AudioClip { name = n };
            return s;
        });
        return audio;
    }
}
