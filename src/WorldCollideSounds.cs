/*
 * Plays a one-shot clip at a point with scaled volume: a strength of 5 with a multiplier of 0.1
 * gives a volume of 0.5.
 */
using UnityEngine;

public class WorldCollideSounds : MonoBehaviour
{
    public AudioSource source;
    public float volumeMultiplier;

    public void playSound(AudioClip clip, Vector3 position, float strength)
    {
        source.transform.position = position;
        source.volume = strength * volumeMultiplier;
        source.PlayOneShot(clip);
    }
}
