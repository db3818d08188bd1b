/*
 * Loads the scene named by level when countdownTime drops below zero, counting down only while
 * countdown is set, or at once when E is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Countdown : MonoBehaviour
{
    public float countdownTime;
    public string level;
    public bool countdown;

    void Update()
    {
        if (countdown)
        {
            countdownTime -= Time.deltaTime;
        }

        if (countdownTime < 0f)
        {
            NextScene(level);
            // Skip the key check once the load has been requested.
            return;
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            NextScene(level);
        }
    }
    
    void NextScene(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
