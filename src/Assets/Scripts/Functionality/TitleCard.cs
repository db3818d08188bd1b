/*
 * Slides the object up by ydisplacement from its start position, waits stallTime seconds, then
 * slides it back, each leg lasting about 1/multiplier seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleCard : MonoBehaviour
{
    Vector2 oriPos;
    public float ydisplacement, multiplier, stallTime;

    void Start()
    {
        oriPos = transform.localPosition;
        StartCoroutine(Pop());
    }

    void Update()
    {
        
    }

    IEnumerator Pop() {
        float duration = 0f;
        bool pop = false;
        while (duration <= 1f && !pop) {
            // Lerp clamps t above 1, so the last step lands exactly on the target; with multiplier
            // 2, a leg takes about 0.5 seconds.
            duration += Time.deltaTime * multiplier;
            transform.localPosition = Vector2.Lerp(oriPos, oriPos + new Vector2(0, ydisplacement), duration);
            yield return null;
        }

        duration = 0f;
        pop = true;
        yield return new WaitForSeconds(stallTime);

        while (duration <= 1f) {
            duration += Time.deltaTime * multiplier;
            transform.localPosition = Vector2.Lerp(oriPos + new Vector2(0, ydisplacement), oriPos, duration);
            yield return null;
        }
    }
}
