/*
 * Sound asset that pairs a name and a clip with an AudioSource assigned at runtime. SetSource must
 * run before PlayOnce or Play, as AudioManager does in Awake.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Sound", menuName = "Sound", order = 51)]
public class SoundScriptableObject : ScriptableObject
{
    public string soundName;
    public AudioClip clip;
    AudioSource source;

    public void SetSource(AudioSource audioSource)
    {
        source = audioSource;
    }

    public AudioSource GetSource()
    {
        return source;
    }

    public void PlayOnce()
    {
        source.PlayOneShot(clip);
    }

    public void Play()
    {
        source.clip = clip;
        source.Play();
    }
}
