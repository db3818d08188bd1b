/*
 * Plays a clip once on a temporary audio source at the world origin.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public void PlaySpecifiedSound(AudioClip clip) {
        AudioSource.PlayClipAtPoint(clip, Vector3.zero);
    }
}
