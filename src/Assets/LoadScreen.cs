/*
 * Fades in from black, then loads nextScene asynchronously with activation held back. The slider
 * is driven by the real load progress and a timed minimum, control, which rises at minLoadSpd per
 * second. When loading is done and control reaches 1, it fades to black and only then lets the new
 * scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
    public Image fade;
    public string nextScene;
    public float minLoadSpd;
    public float fadeSpd;

    private AsyncOperation async;
    private Slider fill;
    private float control;
    private bool start;
    private bool ready;


    void Start()
    {
        fill = GetComponent<Slider>();
        StartCoroutine(FadeIn());
    }

    void Update()
    {
        if (async != null)
        {
            control += Time.deltaTime * minLoadSpd;
            // While both values are below 0.9, the bar shows the smaller of the real progress and
            // control. After that it follows control.
            if (async.progress < control && async.progress < 0.9f && control < 0.9f)
            {
                fill.value = async.progress;
            }
            else
            {
                fill.value = control;
            }

            // With activation disabled, progress stops at 0.9 once loading finishes. For example,
            // minLoadSpd 0.5 keeps the screen up for at least 2 s.
            if (async.progress == 0.9f && control >= 1f && !ready)
            {
                ready = true;
                StartCoroutine(FadeOut());
            }
        }
    }

    IEnumerator StartLoad()
    {
        async = SceneManager.LoadSceneAsync(nextScene);
        async.allowSceneActivation = false;
        // Waits for FadeOut to set start, so the scene switches only after the screen is black.
        yield return new WaitUntil((() => start));
        async.allowSceneActivation = true;
    }

    void startGame()
    {
        async.allowSceneActivation = true;
    }
    
    IEnumerator FadeIn()
    {
        float duration = 0;
        while(duration < 1f)
        {
            duration += (Time.deltaTime * fadeSpd);
            fade.color = Vector4.Lerp(new Vector4(0,0,0,1f),new Vector4(0,0,0,0),duration);
            yield return null;
        }
        StartCoroutine(StartLoad());
    }
    
    IEnumerator FadeOut()
    {
        float duration = 0;
        while(duration < 1f)
        {
            duration += (Time.deltaTime * fadeSpd);
            fade.color = Vector4.Lerp(new Vector4(0,0,0,0),new Vector4(0,0,0,1f),duration);
            yield return null;
        }
        start = true;
    }
}
