/*
 * Unlock simply hides the object it is on, without any animation.
 */
using UnityEngine;

public class UnlockAnimation : MonoBehaviour
{
    public void Unlock()
    {
        gameObject.SetActive(false);
    }
}
