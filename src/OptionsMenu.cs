/*
 * checkOptions starts the music source only when it is not already playing.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    public AudioSource music;

    public void checkOptions()
    {
        if (!music.isPlaying)
        {
            music.Play();
        }
    }
}
