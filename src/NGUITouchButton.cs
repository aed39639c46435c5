/*
 * Darkens and shrinks its child widget while a pointer is on it. NGUITouchButtonClick calls
 * OnRaycastHit in LateUpdate, and this Update restores the widget next frame, so the pressed look
 * lasts only while hits keep arriving.
 */
using UnityEngine;

public class NGUITouchButton : MonoBehaviour {
	
	
	Color clickColor,startColor;
	
	Vector3 clickScale,startScale;
	
	UIWidget thisUI;
	
	
	
	bool beingHit;
	
	void Start(){
		thisUI = GetComponentInChildren<UIWidget>();
		startColor = thisUI.color;
		startScale = thisUI.transform.localScale;
		// Settings come from the first NGUITouchButtonClick found, so one must exist when Start
		// runs.
		NGUITouchButtonClick clickColorScale = (NGUITouchButtonClick)GameObject.FindObjectOfType(typeof(NGUITouchButtonClick));
		clickScale = Vector3.one*clickColorScale.scaleAmount;
		clickColor = clickColorScale.clickColor;
	
	}
	
	void Update(){
		if (thisUI.transform.localScale.x != startScale.x){
			RayUp();
		}
	}
	
	public void OnRaycastHit(){
		CancelInvoke("RayUp");
		thisUI.color -= clickColor;
		thisUI.transform.localScale -= clickScale;
	}
	
	void RayUp(){
		thisUI.color = startColor;
		thisUI.transform.localScale = startScale;
	}
}
