/*
 * Plays named sounds from a list of sound assets. In loop mode, each sound gets its own new
 * looping AudioSource at half volume. Otherwise, all sounds share this object's AudioSource and
 * play as one-shots that can overlap. Lookup matches soundName, the first match wins, and unknown
 * names are only logged.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public bool loop;
    public SoundScriptableObject[] sounds;
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (loop)
        {
            foreach(var item in sounds)
            {
                var source = new GameObject("Sound_" + item.name).AddComponent<AudioSource>();
                source.loop = true;
                source.playOnAwake = false;
                source.volume = 0.5f;
                item.SetSource(source);
            }
        }
        else
        {
            foreach (var item in sounds)
            {
                item.SetSource(audioSource);
            }
        }
    }

    public void PlayAudio(string name)
    {
        foreach (var item in sounds)
        {
            if (item.soundName == name)
            {
                if (loop) item.Play();
                else item.PlayOnce();
                return;
            }
        }

        Debug.Log(gameObject.name + ": " + name + " NOT FOUND.");
    }

    public void StopAudio(string name)
    {
        foreach (var item in sounds)
        {
            if (item.soundName == name)
            {
                // In shared mode, this stops every sound playing on the common source, not just
                // the named one.
                item.GetSource().Stop();
                return;
            }
        }

        Debug.Log(gameObject.name + ": " + name + " NOT FOUND.");
    }
}
