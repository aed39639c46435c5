/*
 * Each frame it casts a ray from the UI camera for every touch on Android or iPhone, or for the
 * held left mouse button elsewhere. It sends OnRaycastHit to any collider hit, and NGUITouchButton
 * reads its clickColor and scaleAmount.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUITouchButtonClick : MonoBehaviour {
	
	public Camera UICam;
	
	public Color clickColor;
	

	public List<string> clickTags;
	
	public float scaleAmount;
	
	bool PC;
	
	void Start(){
		// The platform is checked once, so touch or mouse input is fixed for the session.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			PC = false;
		}
		else{
			PC = true;
		}
	}
	
	/// <summary>
	/// LateUpdate runs after NGUITouchButton's Update has undone the last frame's press, so each
	/// hit is applied to a restored widget.
	/// </summary>
	void LateUpdate(){
		//Input Raycast
		if (!PC){
			foreach (Touch touch in Input.touches) {
				Ray ray = UICam.ScreenPointToRay ( touch.position );
				RaycastHit hit;
				if ( Physics.Raycast (ray, out hit, 100.0f) ){
					//Change color
					hit.collider.SendMessage("OnRaycastHit",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		//Mouse
		if (PC && Input.GetMouseButton(0)){
			Ray ray = UICam.ScreenPointToRay ( Input.mousePosition );
			RaycastHit hit;
			if ( Physics.Raycast (ray, out hit, 100.0f) ){
				//Change color
				hit.collider.SendMessage("OnRaycastHit",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
