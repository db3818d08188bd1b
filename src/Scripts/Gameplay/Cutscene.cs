/*
 * Plays animator states listed in pages one at a time, advancing on E. It loads nextScene after
 * the last page or when Escape is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cutscene : MonoBehaviour
{
    public List<string> pages;
    public string nextScene;

    int currentPg;
    Animator animator;
    int totalPg;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        totalPg = pages.Count;
        // currentPg starts at 0, so pages must hold at least one state name.
        animator.Play(pages[currentPg]);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            currentPg++;
            if (currentPg < pages.Count) animator.Play(pages[currentPg]);
        }
        // With 3 pages, the third press of E makes currentPg 3, which is greater than 2, so the
        // scene loads.
        if (Input.GetKeyDown(KeyCode.Escape) || currentPg > totalPg - 1) SceneManager.LoadScene(nextScene);
    }
    /// <summary>
    /// Advances without playing a state; Update then loads the next scene if this moved past the
    /// last page.
    /// </summary>
    public void IncreasePage()
    {
        currentPg++;
    }
}
