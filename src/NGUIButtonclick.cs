/*
 * Gives press feedback to NGUI widgets hit by a ray from the UI camera. On press it plays a sound,
 * darkens the widget by clickColor and can shrink it. On release it restores the saved colour,
 * scale and collider size. hitObject links each press to its release.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIButtonclick : MonoBehaviour {
	
	public Camera UICam;
	
	public AudioSource soundSource;
	
	public AudioClip onClickSound,offClickSound;
	
	public Color clickColor;
	
	Color startColor;
	
	UIWidget hitObject;

	public List<string> dontClickTags;
	
	public bool changeScale;
	
	public float scaleAmount;
	
	Vector3 startScale,colScale;
	
	void Start(){
	}
	void Update(){
		if (Input.GetMouseButtonDown(0)){
			Ray ray = UICam.ScreenPointToRay ( Input.mousePosition );
			RaycastHit hit;
			if ( Physics.Raycast (ray, out hit, 100.0f) ){
				// Colliders whose tag is in dontClickTags get no feedback.
				if (hit.collider.GetComponent<UIWidget>() && !dontClickTags.Contains(hit.collider.tag)){
					
					hitObject = hit.collider.GetComponent<UIWidget>();
					
					soundSource.PlayOneShot(onClickSound);
					//Color
					startColor = hitObject.color;
					hitObject.color = startColor-clickColor;
					
					//Scale
					if (changeScale){
						startScale = hitObject.transform.localScale;
						hitObject.transform.localScale = startScale-Vector3.one*scaleAmount;
						colScale = hitObject.GetComponent<BoxCollider>().size;
						// With scaleAmount 0.1 the widget shrinks by 0.1 per axis while its
						// collider grows by 0.2.
						hitObject.GetComponent<BoxCollider>().size = colScale+Vector3.one*(scaleAmount+0.1f);
					}
				}
			}
		}
		// Restores only when the press hit a widget; it then clears hitObject so a stray release
		// does nothing.
		if (Input.GetMouseButtonUp(0) && hitObject != null){
			hitObject.color = startColor;
			if (changeScale){
				hitObject.transform.localScale = startScale;
				hitObject.GetComponent<BoxCollider>().size = colScale;
			}
			hitObject = null;
			soundSource.PlayOneShot(offClickSound);
		}
	}
}
