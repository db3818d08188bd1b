/*
 * Shows a tutorial message on a canvas when a collider with customTag enters this trigger, then
 * starts the "Instructions" timer and plays a speaker sound. OffCanvas hides the canvas again.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using System;

public class TutorialInstructions : MonoBehaviour
{
    public bool random;
    public string customTag;
    int count;
    public Canvas canvas;
    public TextMeshProUGUI textUI;
    public List<string> texts;
    Timer timer;
    public AudioManager audioManager;

    private void Start()
    {
        count = 0;
        // Uses the Timer named "Instructions" on this object, or the first Timer if none has that
        // name.
        timer = GetComponent<Timer>().GetTimer("Instructions");
        canvas.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(customTag))
        {
            // Random mode ignores triggers while the timer is still running.
            if(random && !timer.IsRunning())
            {
                count = UnityEngine.Random.Range(0, texts.Count);
                textUI.text = texts[count];
                canvas.enabled = true;
                timer.StartTimer();
                audioManager.PlayAudio("Speaker");
            }
            else if (!random)
            {
                // Sequential mode hides the entering object and advances count, so the next
                // trigger shows the next text in order.
                collision.gameObject.SetActive(false);
                textUI.text = texts[count];
                canvas.enabled = true;
                count++;
                timer.StartTimer();
                audioManager.PlayAudio("Speaker");
            }
        }
    }

    public void OffCanvas() {
        canvas.enabled = false;
    }
}
