using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSelector : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // vSync has to be off or targetFrameRate is ignored.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Activator(GameObject obj)
    {
        obj.SetActive(true);
    }

    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);

    }

    public void QuitGame()
    {
        Application.Quit();
    }
    public void Confirmation(GameObject obj)
    {
        obj.SetActive(true);
    }
    public void UnConfirmation(GameObject obj)
    {
        obj.SetActive(false);
    }
}
