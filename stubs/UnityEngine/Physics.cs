// Stand-in for the Unity engine's physics: colliders, rigid bodies and ray casts. Nothing is
// simulated: bodies keep what is set on them, and the host sends collisions as messages.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, maxAngularVelocity = 7;
        public bool isKinematic;

        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Camera : Behaviour
    {
        // A UI camera: the screen point is a point of the camera's plane, and the ray goes
        // straight ahead from it.
        public Ray ScreenPointToRay(Vector3 screen) =>
            new Ray(transform.position + transform.rotation * new Vector3(screen.x, screen.y, 0), transform.rotation * Vector3.forward);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray.origin, ray.direction, out hit, distance, ~0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            hit.distance = distance;
            foreach (BoxCollider box in Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<BoxCollider>())
            {
                Vector3 scale = box.transform.lossyScale, centre = box.transform.position;
                float near = 0, far = distance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Get(origin, axis) - Get(centre, axis), d = Get(direction, axis);
                    float half = Mathf.Abs(Get(box.size, axis) * Get(scale, axis)) / 2;
                    if (Mathf.Abs(d) < 1e-6f)
                    {
                        far = Mathf.Abs(o) <= half ? far : -1;
                        continue;
                    }
                    float t1 = (-half - o) / d, t2 = (half - o) / d;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                // A ray that starts inside a box enters it at 0 and does not hit it, as in the engine.
                if (near > 0 && near <= far && near < hit.distance)
                {
                    hit.collider = box;
                    hit.distance = near;
                    hit.point = origin + direction * near;
                }
            }
            return hit.collider != null;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }
}
