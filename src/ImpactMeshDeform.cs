/*
 * Sums the relative speed of each collision into amountOfDamage, so a (3, 0, 4) hit adds 5.
 */
using UnityEngine;

public class ImpactMeshDeform : MonoBehaviour
{
    public float amountOfDamage;

    void OnCollisionEnter(Collision collider)
    {
        amountOfDamage += collider.relativeVelocity.magnitude;
    }
}
