using UnityEngine;

/// <summary>
/// Plays the interface sounds. Awake makes this the Instance that the menus and buttons call.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public AudioClip buttonClip;

    void Awake()
    {
        Instance = this;
    }

    public void PlayButton()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonClip);
    }
}
