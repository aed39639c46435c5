using UnityEngine;

public class MatchRotation : MonoBehaviour {

    public Transform target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Copies the world rotation every frame; the target must be assigned.
        transform.rotation = target.rotation;
	}
}
