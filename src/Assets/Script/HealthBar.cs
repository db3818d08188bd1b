using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles actual health and display via color change and value change.
/// </summary>
public class HealthBar : MonoBehaviour
{
    /// <value> Health counter </value>
    int health = 3;
    Vector4 white = new Vector4(1, 1, 1, 1);
    /// <summary>
    /// Channels are given in 0 to 255 and divided by 255 into the 0 to 1 range that colours use.
    /// </summary>
    Vector4 fullColor = new Vector4(168, 165, 74, 255) / 255;
    Vector4 halfColor = new Vector4(229, 176, 69, 255) / 255;
    Vector4 lowColor = new Vector4(201, 28, 28, 255) / 255;

    /// <value> Speed priority. </value>
    public float gainSpd, dropSpd, flashTime;
    /// <value> Hold color data to lerp between. </value>
    Vector4 oriColor, newColor;
    /// <value> These two hold UI data on the health Slider. </value>
    Slider slide;
    Image fill;

    // Start is called before the first frame update
    void Start()
    {
        slide = this.GetComponent<Slider>();
        // The fill Image must be the first child.
        fill = this.transform.GetChild(0).GetComponent<Image>();
        oriColor = fill.color;
        StartCoroutine(StartUP());
    }

    /// <summary>
    /// Play animation and reduce health after boss hits wall.
    /// </summary>
    public void Damaged()
    {
        health--;

        // At 2 the bar fades from full to half colour. At 1 it fades to low and starts flashing.
        // At 0 the half-to-low fade repeats.
        if (health == 2)
        {
            oriColor = fullColor;
            newColor = halfColor;
        }
        else if (health == 1)
        {
            oriColor = halfColor;
            newColor = lowColor;
            StartCoroutine(Danger());
        }
        StartCoroutine(Hurt());
    }

    /// <summary>
    /// Start-up.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator StartUP()
    {
        float duration = 0;

        while (duration < 1)
        {
            // Unscaled time lets the bar fill while dialogue holds timeScale at 0. It takes 1 /
            // gainSpd seconds.
            duration += Time.unscaledDeltaTime * gainSpd;
            slide.value = Mathf.Lerp(0, 3, duration);
            yield return null;
        }

        slide.value = 3;
    }

    /// <summary>
    /// Hurt animation.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator Hurt()
    {
        float duration = 0;

        while (duration < 1)
        {
            duration += Time.unscaledDeltaTime * dropSpd;
            fill.color = Vector4.Lerp(oriColor, newColor, duration);
            // Slides from the previous value to the new one over 1 / dropSpd seconds.
            slide.value = Mathf.Lerp(health + 1, health, duration);
            yield return null;
        }
    }

    /// <summary>
    /// Flash when low.
    /// </summary>
    /// <returns> For coroutine. </returns>
    IEnumerator Danger()
    {
        int counter = 0;
        // Health never rises, so flashing lasts for the rest of the scene. WaitForSeconds uses
        // scaled time, so flashing pauses while timeScale is 0.
        while (health <= 1)
        {
            if (counter == 0)
            {
                fill.color = white;
                counter = 1;
            }
            else 
            {
                fill.color = newColor;
                counter = 0;
            }

            yield return new WaitForSeconds(flashTime);
        }
    }
}
