using UnityEngine;

/// <summary>
/// The kept "Sound Player": plays the pieces' clips on its own AudioSource while the stored sound setting is on.
/// </summary>
public class SoundScript : MonoBehaviour
{
    public void PlaySound(AudioClip clip, float pitch, float volume)
    {
        if (PlayerPrefs.GetInt("soundOn") == 1)
        {
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().pitch = pitch;
            GetComponent<AudioSource>().volume = volume;
            GetComponent<AudioSource>().Play();
        }
    }
}
