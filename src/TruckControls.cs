/*
 * Holds driving state for other scripts; lockWheels sets braking and stops every wheel's spin by
 * zeroing its angular velocity.
 */
using UnityEngine;

public class TruckControls : MonoBehaviour
{
    public bool braking;
    public float Speed;
    public int reverse;
    public ImpactMeshDeform damageScript;
    public Rigidbody[] wheels;

    public void lockWheels()
    {
        braking = true;
        foreach (Rigidbody wheel in wheels)
        {
            wheel.angularVelocity = Vector3.zero;
        }
    }
}
