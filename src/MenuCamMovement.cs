/*
 * Drifts the menu camera around one of three stations, and a horizontal swipe over the camera
 * plane switches between them. Start records the home position and the look-at target's position.
 * ChangePosition then repeats every 8 s, each time tweening over 8 s to a random point within
 * moveAmount of wantedPosition. A swipe cancels that loop, and SwitchPosition tweens both the
 * camera and the look-at object before restarting the loop.
 */
using UnityEngine;

public class MenuCamMovement : MonoBehaviour {
	
	Vector3 wantedPosition,startPosition,lookAtStart;
	
	
	public Vector3 rearPosition,sidePosition,moveAmount;
	
	public Transform target;
	
	public GameObject targetObject;
	public bool rotate;
	
	
	int side;
	
	Vector2 mouseCurrent,mouseStart;
	
	public Camera UICam;
	
	public GameObject cameraPlane,sliderFix;
	
	void Start(){
		lookAtStart = targetObject.transform.localPosition;
		startPosition = transform.localPosition;
		wantedPosition = startPosition;
		InvokeRepeating("ChangePosition",0,8);		
	}
	
	void Update(){
		if (Input.GetMouseButtonDown(0)){
			// The press position is stored so that the release can measure the swipe.
			mouseStart = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0)){
			Ray ray = UICam.ScreenPointToRay ( Input.mousePosition );
			RaycastHit hit;
			if ( Physics.Raycast (ray, out hit, 100.0f) ){
				if (hit.collider.gameObject == cameraPlane || hit.collider.gameObject == sliderFix){
					mouseCurrent = Input.mousePosition;
					Vector2 mouseDirection = new Vector2(mouseCurrent.x-mouseStart.x,mouseCurrent.y-mouseStart.y);
					// Only a horizontal drag of more than 25 pixels counts. side steps once and is
					// clamped to 0..2, so at side 2 a right swipe leaves side unchanged and
					// nothing switches.
					if (mouseDirection.x > 25 || mouseDirection.x < -25){
						CancelInvoke();
						int sideLast = side;
						if (mouseDirection.x < -25){
							side--;
						}
						if (mouseDirection.x > 25){
							side++;
						}
						side = Mathf.Clamp(side,0,2);
						// Side 0 is the home position, side 1 is sidePosition and side 2 is
						// rearPosition.
						if (sideLast != side){
							if (side == 0){
								wantedPosition = startPosition;
							}
							else if (side == 1){
								wantedPosition = sidePosition;
							}
							else{
								wantedPosition = rearPosition;
							}
							SwitchPosition();
						}
					}
				}
			}
		}
	}
	
	void SwitchPosition(){
		if (side == 0){
			iTween.MoveTo(targetObject,iTween.Hash("isLocal", true, "position",lookAtStart,"easeType","easeInOutSine","time",5.0f));
		}
		else if (side == 1){
			// The look-at target drops 1.5 and its z is mirrored, since z - 2z = -z. A start of
			// (2, 3, 4) becomes (2, 1.5, -4).
			iTween.MoveTo(targetObject,iTween.Hash("isLocal", true, "position",new Vector3(lookAtStart.x,lookAtStart.y-1.5f,lookAtStart.z-lookAtStart.z*2.0f),"easeType","easeInOutSine","time",5.0f));
		}
		else{
			// For the rear view the look-at x becomes -0.5 times the start x, so 2 becomes 2 - 3 =
			// -1.
			iTween.MoveTo(targetObject,iTween.Hash("isLocal", true, "position",lookAtStart-(Vector3.right*(lookAtStart.x*1.5f)),"easeType","easeInOutSine","time",5.0f));
		}
		iTween.MoveTo(gameObject,iTween.Hash("isLocal", true, "position",wantedPosition,"easeType","easeOutSine","time",3.0f));
		// The first drift starts after 3 s, when the 3 s camera move has ended.
		InvokeRepeating("ChangePosition",3,8);
		
	}
	
	void ChangePosition(){
		Vector3 nextPos = new Vector3(Random.Range(wantedPosition.x-moveAmount.x,wantedPosition.x+moveAmount.x),Random.Range(wantedPosition.y-moveAmount.y,wantedPosition.y+moveAmount.y),Random.Range(wantedPosition.z-moveAmount.z,wantedPosition.z+moveAmount.z));
		iTween.MoveTo(gameObject,iTween.Hash("isLocal", true, "position",nextPos,"easeType","easeInOutSine","time",8.0f));
	}
}
