using UnityEngine;

public class Dismount : MonoBehaviour
{
    public PlayerData playerInstance;
    public GameObject text;

    // Start is called before the first frame update
    void Start()
    {
        text.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the prompt only while the player is sliding.
        if (playerInstance.sliding) text.SetActive(true);
        else text.SetActive(false);
    }
}
