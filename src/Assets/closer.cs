using UnityEngine;

public class closer : MonoBehaviour
{
    public GameObject[] gameObjectsToOpen;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // If pressed
        {
            // Once this object is inactive, Update stops, so Escape acts once per activation.
            gameObject.SetActive(false);

            // Loop through gameobjects and activate whichever you desire
            foreach (GameObject g in gameObjectsToOpen)
            {
                g.SetActive(true);
            }
        }
    }
}
