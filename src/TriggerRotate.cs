/*
 * rotate uses iTween to turn the object over one second to openRotation, in local angles.
 */
using UnityEngine;

public class TriggerRotate : MonoBehaviour
{
    public Vector3 openRotation;

    public void rotate()
    {
        iTween.RotateTo(gameObject, iTween.Hash("rotation", openRotation, "isLocal", true, "time", 1.0f));
    }
}
