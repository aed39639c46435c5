/*
 * Each frame, turns this object toward the target's position plus offset, then filters the
 * resulting Euler angles in local or world space.
 */
using UnityEngine;

public class LookAtWithOffset : MonoBehaviour {

    public Transform target;
    public Vector3 offset;
    public Vector3 rotReverse;
    Transform thisTransform;

    public Vector3 selectiveLook;

    public bool isLocal;
	void Start () {
        thisTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
        thisTransform.LookAt(new Vector3(target.position.x + offset.x,target.position.y + offset.y,target.position.z + offset.z));
        if(isLocal)
        {
            // Each angle is multiplied by its selectiveLook factor, then rotReverse is added. For
            // example, selectiveLook (0,1,0) with rotReverse (0,180,0) keeps only the yaw and
            // turns it half round.
            thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x * selectiveLook.x + rotReverse.x, thisTransform.localEulerAngles.y * selectiveLook.y + rotReverse.y, thisTransform.localEulerAngles.z * selectiveLook.z + rotReverse.z);

        }
        else
        {
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x * selectiveLook.x + rotReverse.x, thisTransform.eulerAngles.y * selectiveLook.y + rotReverse.y, thisTransform.eulerAngles.z * selectiveLook.z + rotReverse.z);

        }

    }
}
