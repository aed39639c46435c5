/*
 * The first collision with the cone calls level.penalty(0); the knocked flag stops later hits from
 * adding more.
 */
using UnityEngine;

public class CheckpointCone : MonoBehaviour
{
    public GameObject celebration;
    public LineRenderer line;
    public LevelStuff level;

    bool knocked;

    void OnCollisionEnter(Collision collider)
    {
        if (!knocked)
        {
            knocked = true;
            level.penalty(0);
        }
    }
}
