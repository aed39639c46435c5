/*
 * Stretches the object along its local Z axis so that it reaches the first surface in mask behind
 * it, within 100 units. While the level editor is enabled, it rechecks the length every 0.2
 * seconds.
 */
using UnityEngine;

public class ExtendingPole : MonoBehaviour
{
    public LayerMask mask;
    void Start()
    {
        Invoke("AdjustLength", 0.2f);

        if (GameObject.Find("Level Editor").GetComponent<LevelEditor>().enabled)
        {
            InvokeRepeating("AdjustLength", 0.2f, 0.2f);
        }
        else
        {
            Invoke("AdjustLength", 0.2f);
        }
    }

    void AdjustLength()
    {
        RaycastHit hit;
        // Vector3.back in world space points behind the object; the hit distance becomes the Z
        // scale, so a hit 12 units away gives a scale of (8, 8, 12), and no hit leaves the scale
        // unchanged.
        Vector3 forward = transform.TransformDirection(Vector3.back);

        if (Physics.Raycast(transform.position, forward, out hit, 100, mask))
        {
            transform.localScale = new Vector3(8f, 8f, hit.distance);
        }
    }
}
