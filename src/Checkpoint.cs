/*
 * Counts a passed gate: entering its trigger adds one to the level's checkpointsHit and destroys
 * the gate.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public CheckpointCone cone1, cone2;
    public Transform lookAtObject;
    public LevelStuff level;

    void OnTriggerEnter(Collider other)
    {
        level.checkpointsHit++;
        Destroy(gameObject);
    }
}
