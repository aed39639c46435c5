/*
 * Emits particles from a rolling body, one at a time, each time it has moved more than
 * emissionDistance while touching the object named Ground and spinning fast enough. The collision
 * callbacks set grounded, and any collision exit clears it. The same callbacks raise the
 * rigidbody's spin cap to the controls' Speed while in contact and lower it to 65 on exit.
 */
using UnityEngine;

public class CollisionParticles : MonoBehaviour
{
    public ParticleSystem particles;
    public float emissionDistance;
    public float speedThreshold;
    public float brakeThreshold;
    public TruckControls controls;

    private Vector3 position;
    public bool grounded;

    void Start()
    {
        position = transform.position;
    }

    void Update()
    {
        if (grounded)
        {
            float distance = Vector3.Distance(transform.position, position);
            // Spinning faster than speedThreshold, or braking while spinning faster than
            // brakeThreshold, emits once the travel distance is exceeded. Resetting position then
            // means the next particle needs another emissionDistance of travel.
            if (distance > emissionDistance && GetComponent<Rigidbody>().angularVelocity.magnitude > speedThreshold
            || distance > emissionDistance && controls.braking && GetComponent<Rigidbody>().angularVelocity.magnitude > brakeThreshold)
            {
                particles.enableEmission = true;
                emit();
                position = transform.position;
            }
        }
        // Emission turns off in the air, below brakeThreshold, or below speedThreshold while not
        // braking.
        if (grounded == false || (GetComponent<Rigidbody>().angularVelocity.magnitude < speedThreshold && controls.braking == false || GetComponent<Rigidbody>().angularVelocity.magnitude < brakeThreshold))
        {
            particles.enableEmission = false;
        }
    }

    void OnCollisionStay(Collision collider)
    {
        if (collider.gameObject.name == "Ground")
        {
            grounded = true;
        }

        GetComponent<Rigidbody>().maxAngularVelocity = controls.Speed;
    }

    void OnCollisionExit(Collision collider)
    {
        // Any collision ending clears grounded, including one with an object other than Ground.
        grounded = false;
        GetComponent<Rigidbody>().maxAngularVelocity = 65;
    }

    void emit()
    {
        particles.Emit(1);
    }
}
