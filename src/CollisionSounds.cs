/*
 * On each collision with an object whose tag differs from ignoreTag, plays a random clip from
 * sounds at a random pitch within pitchRange, with volume scaled by impact speed.
 */
using UnityEngine;

public class CollisionSounds : MonoBehaviour
{
    public AudioClip[] sounds;
    public Vector2 pitchRange;
    public AudioSource source;
    public float volumeMultiplier;
    public string ignoreTag;

    // Use this for initialization
    void Start()
    {

    }

    private void PlaySound(float impactStrength)
    {
        source.pitch = Random.Range(pitchRange.x, pitchRange.y);
        // Volume is the relative impact speed times volumeMultiplier; for example, 5 m/s at 0.1
        // gives 0.5.
        source.volume = impactStrength * volumeMultiplier;
        // The integer Random.Range excludes its upper bound, so any index from 0 to sounds.Length
        // - 1 can be picked.
        source.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
    }

    void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.tag != ignoreTag)
        {
            PlaySound(collider.relativeVelocity.magnitude);
        }
    }
}
