/*
 * Handles collectible pickups. On a trigger with an object carrying the collectible prefab's tag,
 * it spawns a UI icon copying that object's sprite. It then plays optional particles and sound and
 * destroys the pickup. Update flies each icon toward collectibleUI, shrinking it over one second.
 * On arrival it increments player.score, destroys the icon and shakes the UI. Four parallel lists
 * hold each icon's object, elapsed time, start position and start scale at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SingleCollectibleSystem : MonoBehaviour
{
    [Tooltip("Please use prefabs from the assets folder only.")]
    public GameObject collectible;
    [Tooltip("Please use prefabs from the assets folder only.")]
    public GameObject collectibleImageObject;

    public GameObject collectibleUI;
    public GameObject collectibleParent;

    [Tooltip("Please use prefabs from the assets folder only.")]
    public GameObject collectibleParticleFX;

    public AudioManager audioManager;

    public Animator UIAnimator;
    public TextMeshProUGUI scoreUI;
    public PlayerData player;
    Image collectibleImage;
    List<float> timePassed = new List<float>();
    List<GameObject> collectibles = new List<GameObject>();
    List<Vector3> positions = new List<Vector3>();
    List<Vector3> scales = new List<Vector3>();

    void Start()
    {
        collectibleImage = collectibleImageObject.GetComponent<Image>();
    }

    void Update()
    {
        if (collectibleUI)
        {
            // Iterating backwards lets RemoveAt drop an entry without skipping the next one, and
            // keeps all four lists aligned.
            for (int i = collectibles.Count - 1; i >= 0; --i)
            {
                // Dividing by 1 makes each flight last one second; Lerp's t runs from 0 to 1 as
                // timePassed grows.
                collectibles[i].transform.position = Vector3.Lerp(positions[i], collectibleUI.transform.position, timePassed[i] / 1);
                collectibles[i].transform.localScale = Vector3.Lerp(scales[i], new Vector3(0.1f, 0.1f), timePassed[i] / 1);

                if (timePassed[i] >= 1)
                {

                    // Score is only counted when an icon arrives, so nothing is scored while
                    // collectibleUI is unassigned.
                    ++player.score; // increase score

                    Destroy(collectibles[i]);
                    collectibles.RemoveAt(i);
                    timePassed.RemoveAt(i);
                    positions.RemoveAt(i);
                    scales.RemoveAt(i);


                    // Layer -1 with time 0 restarts the shake from its beginning even if it is
                    // already playing.
                    UIAnimator.Play("CollectibleShake", -1, 0f);
                }
                else
                {
                    timePassed[i] += Time.deltaTime;
                }
            }

            scoreUI.text = player.score.ToString();
        }


    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(collectible.tag))
        {
            if (collectibleUI)
            {
                // The sprite and colour are written onto the Image of the assigned
                // collectibleImageObject before it is instantiated, so the new copy shows the
                // picked item's look.
                collectibleImage.sprite = collision.gameObject.GetComponent<SpriteRenderer>().sprite;
                collectibleImage.color = collision.gameObject.GetComponent<SpriteRenderer>().color;

                // The icon starts at this object's world position and is parented beside the score
                // text.
                GameObject temp = Instantiate(collectibleImageObject, transform.position, Quaternion.identity, scoreUI.transform.parent);
                collectibles.Add(temp);
                timePassed.Add(0f);
                positions.Add(temp.transform.position);
                // When player.spawnPoint.x is 685 or more, the starting scale is divided by 2.5 on
                // x and y.
                scales.Add(player.spawnPoint.x < 685f ? temp.transform.localScale : new Vector3(temp.transform.localScale.x / 2.5f, temp.transform.localScale.y / 2.5f, temp.transform.localScale.z));
            }

            if(collectibleParticleFX)
            {
                Instantiate(collectibleParticleFX, collision.transform.position, Quaternion.identity, collectibleParent.transform);
            }

            if(audioManager)
            {
                audioManager.PlayAudio("Pickup");
            }


            // The pickup is destroyed immediately; only the spawned icon remains until Update
            // counts it.
            Destroy(collision.gameObject);

        }
    }
}
