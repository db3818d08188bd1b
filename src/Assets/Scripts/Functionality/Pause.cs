/*
 * Pauses the game on a key press by showing the pause panel, playing a sound and setting the time
 * scale to zero, unless the object named "Background Image" exists and is active. UI buttons call
 * Resume, the confirmation show and hide methods, the main-menu load or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause : MonoBehaviour
{
    public KeyCode pauseKey = KeyCode.P;
    public AudioManager audioManager;
    public GameObject pauseUI;
    GameObject gameover;

    private void Start() {
        if(pauseUI != null)
            pauseUI.SetActive(false);
        // Looked up by name once; if no such object exists, the pause key always pauses.
        gameover = GameObject.Find("Background Image");
    }
    private void Update() {
        if(Input.GetKeyDown(pauseKey)) {
            if(gameover != null) {
                if(!gameover.activeSelf) {
                    audioManager.PlayAudio("CameraOn");
                    pauseUI.SetActive(true);
                    Time.timeScale = 0;
                }
            }
            else {
                audioManager.PlayAudio("CameraOn");
                pauseUI.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }

    public void Resume()
    {
        pauseUI.SetActive(false);
        Time.timeScale = 1;
    }
    public void Confirmation(GameObject obj) {
        obj.SetActive(true);
    }

    public void UnConfirmation(GameObject obj) {
        obj.SetActive(false);
    }

    public void HowToPlay() {

    }
    public void Credits() {

    }

    public void ExitToMainMenu() {
        // Time.timeScale is global and survives scene loads, so it is reset here or the menu would
        // start frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame() {
        Application.Quit();
    }
}
