/*
 * Gives hit feedback by spawning a short-lived effect and freezing game time for a moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AtkFB : MonoBehaviour
{
    public GameObject attackEffect;
    public void AttackFB()
    {
        GameObject newP = Instantiate(attackEffect, transform.position, Quaternion.identity);
        newP.transform.SetParent(null);
        StartCoroutine(AtkFeedB());
        Destroy(newP, 0.15f);
    }

    IEnumerator AtkFeedB()
    {
        Time.timeScale = 0;
        // The realtime wait is needed because a scaled wait would never finish at timeScale 0;
        // afterwards timeScale is set to 1 whatever it was before.
        yield return new WaitForSecondsRealtime(0.1f);
        Time.timeScale = 1;
    }

}
