/*
 * Plays one-shot clips through one shared AudioSource, reached through the Instance that Awake
 * sets.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer Instance;

    public AudioSource audioSource;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
