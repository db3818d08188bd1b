/*
 * Scrolls this image upward in unscaled time, so it still moves while timeScale is 0. At
 * endPosition it fades logo toward opaque white once. If end is set, it then loads MainMenu after
 * two seconds. Re-enabling the object resets the position and logo colour recorded in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditScroll : MonoBehaviour
{
    private RectTransform rect;
    public Image logo;
    private Vector3 startPosition;
    private Vector4 startColor;
    public float endPosition;
    public float delay;
    public float spd;
    public float fadeSpd;
    public bool end;

    private float delayCount;

    private bool awake;
    private bool faded;
    // Start is called before the first frame update
    void Start()
    {
        delayCount = 0;
        rect = GetComponent<Image>().rectTransform;
        startPosition = rect.localPosition;
        startColor = logo.color;
        awake = true;
    }

    void OnEnable()
    {
        faded = false;
        // On the first enable, OnEnable runs before Start, so awake stops it from applying values
        // that have not been recorded yet.
        if (awake)
        {
            rect.localPosition = startPosition;
            logo.color = startColor;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (rect.localPosition.y < endPosition)
        {
            // Moves spd units up per unscaled second.
            rect.localPosition += (new Vector3(0,1,0) * Time.unscaledDeltaTime * spd);
        }
        else
        {
            if (!faded)
            {
                faded = true;
                StartCoroutine(Fade());
            }
            if (end)
            {
                // Clearing end ensures the menu load is started only once.
                end = false;
                StartCoroutine(MainMenu());
            }
        }
        delayCount += Time.unscaledDeltaTime;
    }
    
    IEnumerator Fade()
    {
        float duration = 0;
        while(duration < 1f)
        {
            duration += (Time.unscaledDeltaTime * fadeSpd);
            logo.color = Vector4.Lerp(startColor,new Vector4(1f,1f,1f,1f),duration);
            yield return null;
        }
    }
    
    IEnumerator MainMenu()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("MainMenu");
    }
}
