using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    public Image one; //Splash Image 1
    public Image two; //Splash Image 2
    public Image black; //Black Image

    public float fadeSpd; //Fade Speed
    public float delay; //Time delay

    public string nextScene; //Next Scene

    float timer;
    int page;
    bool next;

    // Start is called before the first frame update
    void Start()
    {
        // Each page auto-advances after delay seconds unless input skips it.
        timer = Time.time + delay;
        StartCoroutine(FadeIn()); //Start Fade In Coroutine
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > timer || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))//Check if page is over
        {
            // Stops an unfinished fade-in so two fades don't fight. Once next is set, FadeOut is
            // left running.
            if(!next) StopAllCoroutines(); //Stop Coroutine
            // Page 0 swaps to the second image. Page 1 fades out once. Later pages only reset the
            // timer.
            if (page == 0) //If page is the first
            {
                one.enabled = false;
                two.enabled = true; //Enable UI
                two.gameObject.GetComponent<Animator>().Play("ASC State"); //Play Animation
                StartCoroutine(FadeIn()); //Start Fade In Coroutine
            }
            else if (page == 1 && !next) //If page is the second
            {
                next = true;
                StartCoroutine(FadeOut());
            }
            timer = Time.time + delay; //Add time
            ++page;
        }
    }

    /// <summary>
    /// A fade takes about 1/fadeSpd seconds. For example, fadeSpd 2 gives 0.5 s.
    /// </summary>
    IEnumerator FadeIn()
    {
        float duration = 0;
        while (duration < 1) //While duration is not equal to 1
        {
            duration += Time.deltaTime * fadeSpd; //Increase duration
            black.color = Vector4.Lerp(new Vector4(0, 0, 0, 1), new Vector4(0, 0, 0, 0), duration); //Fade In
            yield return null; //Wait for next frame
        }
    }
    IEnumerator FadeOut()
    {
        float duration = 0;
        while (duration < 1) //While duration is not equal to 1
        {
            duration += Time.deltaTime * fadeSpd; //Increase duration
            black.color = Vector4.Lerp(new Vector4(0, 0, 0, 0), new Vector4(0, 0, 0, 1), duration); //Fade Out
            yield return null; //Wait for next frame
        }
        SceneManager.LoadScene(nextScene); //Load next scene
    }
}
