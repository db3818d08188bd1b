/*
 * Tests the sound manager, named timers and the game event channel directly, mostly without
 * stepping levels. Host.Set and Host.Get reach private fields such as duration, onLoopEnd and
 * response. Host.Frames advances time in steps of 0.02 seconds, as the TimeLeft check's arithmetic
 * shows.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Sound, timers and game events.</summary>
public class SystemTests
{
    public SystemTests() { Host.Clear(); }

    /// <summary>
    /// Builds a sound whose clip name is the sound name plus Clip, so entries in heard can be told
    /// apart from sound names.
    /// </summary>
    static SoundScriptableObject Sound(string name)
    {
        var s = ScriptableObject.CreateInstance<SoundScriptableObject>();
        s.soundName = name;
        s.clip = new AudioClip { name = name + "Clip" };
        return s;
    }

    [Fact]
    public void SoundsPlayByNameLoopedOnTheirOwnSourcesAndAnUnknownNameIsReported()
    {
        var jump = Sound("Jump");
        var hum = Sound("Hum");
        AudioManager oneShots = null, looped = null;
        Host.Build(() =>
        {
            oneShots = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioManager>();
            oneShots.sounds = new[] { jump };
            looped = new GameObject("Looped", typeof(AudioSource)).AddComponent<AudioManager>();
            looped.loop = true;
            looped.sounds = new[] { hum };
        });

        oneShots.PlayAudio("Jump");
        oneShots.PlayAudio("Jump");
        looped.PlayAudio("Hum");
        Assert.Equal(new[] { "JumpClip", "JumpClip", "HumClip" }, AudioSource.heard);
        // A one-shot manager plays through its own AudioSource. A looping manager instead gives
        // the sound a separate looping source, on an object named Sound_ plus the sound's name.
        Assert.Same(oneShots.GetComponent<AudioSource>(), jump.GetSource());
        var humSource = hum.GetSource();
        Assert.NotSame(looped.GetComponent<AudioSource>(), humSource);
        Assert.True(humSource.loop && humSource.isPlaying);
        Assert.Equal("Sound_" + hum.name, humSource.gameObject.name);

        looped.StopAudio("Hum");
        Assert.False(humSource.isPlaying);
        new GameObject("Button").AddComponent<PlaySound>().PlaySpecifiedSound(jump.clip);
        Assert.Equal("JumpClip", AudioSource.heard[3]);

        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            // An unknown name writes the manager object's name and NOT FOUND to the console and
            // plays nothing, so heard stays at four.
            oneShots.PlayAudio("Roar");
            looped.StopAudio("Roar");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("Audio: Roar NOT FOUND.\nLooped: Roar NOT FOUND.\n", output.ToString().Replace("\r", ""));
        Assert.Equal(4, AudioSource.heard.Count);
    }

    [Fact]
    public void TimersCountDownLoopCallTheirEventsAndAreFoundByName()
    {
        var go = new GameObject("Timers");
        int loops = 0, ends = 0, otherEnds = 0;
        var timer = go.AddComponent<Timer>();
        timer.timerName = "Blink";
        timer.loopAmount = 2;
        // 0.1 seconds is five 0.02-second frames, so with loopAmount 2 the loop event fires at
        // frames 5 and 10 and the end event at frame 15.
        Host.Set(timer, "duration", 0.1f);
        Host.Get<UnityEvent>(timer, "onLoopEnd").AddListener(() => loops++);
        Host.Get<UnityEvent>(timer, "onTimerEnd").AddListener(() => ends++);
        var other = go.AddComponent<Timer>();
        other.timerName = "Charge";
        Host.Get<UnityEvent>(other, "onTimerEnd").AddListener(() => otherEnds++);

        // Lookup by name searches the timers on the same object, and an unknown name returns the
        // timer that was asked.
        Assert.Same(other, timer.GetTimer("Charge"));
        Assert.Same(timer, other.GetTimer("Blink"));
        Assert.Same(timer, timer.GetTimer("Missing"));

        // Nothing fires until StartTimer is called.
        Host.Frames(20);
        Assert.Equal(0, loops + ends);

        timer.StartTimer();
        Assert.True(timer.IsRunning());
        Host.Frames(5);
        Assert.Equal(1, loops);
        Host.Frames(5);
        Assert.Equal(2, loops);
        Assert.True(timer.IsRunning());
        Host.Frames(5);
        Assert.Equal((2, 1), (loops, ends));
        Assert.False(timer.IsRunning());

        other.StartTimer();
        // The other timer's duration is 1 second. Stopped after 25 frames, it keeps 0.5 seconds
        // left and never ends, even over 50 more frames.
        Host.Frames(25);
        other.StopTimer();
        Host.Frames(50);
        Assert.Equal(0, otherEnds);
        Assert.Equal(1f - 25 * 0.02f, other.TimeLeft, 3);
    }

    [Fact]
    public void AGameEventCallsEveryListeningResponseUntilItsListenerIsDisabled()
    {
        var gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        var calls = "";
        GameEventListener first = null;
        Host.Build(() =>
        {
            foreach (var name in new[] { "a", "b" })
            {
                var listener = new GameObject(name).AddComponent<GameEventListener>();
                var response = new UnityEvent();
                response.AddListener(() => calls += name);
                Host.Set(listener, "gameEvent", gameEvent);
                Host.Set(listener, "response", response);
                first = first ?? listener;
            }
        });

        // Listeners respond newest first, giving ba. Disabling a stops its response, and
        // re-enabling makes it the last registered, so it now answers first with ab, making babab.
        gameEvent.Trigger();
        Assert.Equal("ba", calls);
        first.enabled = false;
        gameEvent.Trigger();
        Assert.Equal("bab", calls);
        first.enabled = true;
        gameEvent.Trigger();
        Assert.Equal("babab", calls);
    }
}
