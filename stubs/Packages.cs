// Plain stand-in for Unity's engine and packages: UnityEvent, scenes, UGUI, TextMeshPro, Cinemachine
// and Timeline, as far as the scripts use them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> build = new List<string>();
        static Scene active;
        static (string name, AsyncOperation op)? loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: the scene names of the build, by index.</summary>
        public static void SetBuildScenes(params string[] names)
        {
            build.Clear();
            build.AddRange(names);
        }

        internal static void Reset()
        {
            active = new Scene();
            loading = null;
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(build[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loading = (sceneName, op);
            return op;
        }

        /// <summary>A load takes effect at the end of a frame once its activation is allowed.</summary>
        internal static void EndOfFrame()
        {
            if (loading == null) return;
            var (name, op) = loading.Value;
            op.progress = 0.9f;
            if (!op.allowSceneActivation) return;
            loading = null;
            Host.Unload();
            active = new Scene { name = name, buildIndex = build.IndexOf(name) };
            // sceneLoaded always reports Single here, because this stub has no additive loading as
            // Unity offers through LoadSceneMode.
            using (Host.Deferred()) sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            op.progress = 1f;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// This is a plain field, so setting it neither clamps it to the slider's range nor raises
        /// onValueChanged, both of which Unity's Slider does.
        /// </summary>
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public int Priority = 10;
        public UnityEngine.Transform Follow;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }

        /// <summary>Host: the length of the timeline asset, in seconds, set as the asset would set it.</summary>
        public double duration;

        double time;

        public event Action<PlayableDirector> stopped;

        public void Play() { state = PlayState.Playing; }

        public void Stop()
        {
            time = 0;
            state = PlayState.Paused;
            stopped?.Invoke(this);
        }

        /// <summary>While it plays its time runs with the game's; at the timeline's end it stops.</summary>
        internal void Advance()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
