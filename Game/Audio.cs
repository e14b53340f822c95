using UnityEngine;

public class Audio
{
    static AudioSource source;

    public static void Play(string name, int channel)
    {
        // The source's object is made on first use, and again once the scene that held it is gone.
        if (source == null)
            source = new GameObject("Audio").AddComponent<AudioSource>();

        source.PlayOneShot(Resources.Load<AudioClip>(name));
    }
}
