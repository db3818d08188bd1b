/*
 * Asset exposing scene-loading and quit methods for UI buttons; it loads scenes asynchronously by
 * name or by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "LoadScene", menuName = "Load Scene", order = 51)]
public class LoadScene : ScriptableObject
{
    public void ReloadScene () {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    public void LoadSpecifiedScene (string sceneToLoad) {
        SceneManager.LoadSceneAsync(sceneToLoad);
    }

    public void Win() {
        // Win, StartGame and MainMenu use fixed build indices, so they depend on the scene order
        // in Build Settings.
        SceneManager.LoadSceneAsync(5);
    }

    public void StartGame() {
        SceneManager.LoadSceneAsync(1);
    }

    public void MainMenu() {
        SceneManager.LoadSceneAsync(0);
    }

    public void QuitButton() {
        Debug.Log("Quitted");
        Application.Quit();   
    }
}
