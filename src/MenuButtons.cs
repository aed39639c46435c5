/*
 * Runs the main menu: on each mouse release it casts a ray from the UI camera and acts on
 * whichever collider was hit. The garage, store and options submenus slide to a hidden y of 280 or
 * a shown y of 246.2 with iTween. The main button row moves to 238 when a submenu opens and to
 * 241.9 when it closes, and goBack reads that height to decide what Back does. Starting a game is
 * a timed chain: a 2 s camera tween, startGame after 2.1 s, then LoadLevel 2 s later. PlayerPrefs
 * carry GarageMode, level and ShadowSetting across scene loads.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour {
	
	public Camera UICam,levelSelectionCam;
	
	public GameObject[] buttons;
	
	public float menuMoveTime,baseSize,highlightedSize;
	
	public Color highlightedColor;
	
	public GameObject garageButtons,levelButtons,exitButton,moreGamesButton,camLookAt,camParent,levelSelection,levelSelectLeft,
	levelSelectRight,finalPlayButton,levelSelectCamFade,toggleShadow,optionsMenu;
	
	public GameObject storeMenu,mainCam,loading,UIParent,mainButtonsParent,exitIcon,backIcon,editorPlayButton,everyplayButton,twitterButton;
	
	public VehicleEditor editorScript;
	
	Vector3 camLookStart;
	
	public Rigidbody vehicleMain;
	
	public menuLevelLoad levelLoadScript;
	
	int currentLevel;
	
	public UILabel levelNameText;
	
	public VehicleEditor garageScript;
	
	public AudioSource sounds;
	
	public AudioClip menuSwooshIn,menuSwooshOut,cantPlay;
	
	public TweenScale buyVehicle;
	public TweenColor tutorialColor;
	
	public OptionsMenu options;
	
	void Start(){
		// GarageMode is a one-shot flag: it is cleared at once so the next menu load starts
		// normally, and the garage opens after 0.2 s.
		if (PlayerPrefs.GetInt("GarageMode") == 1){
			PlayerPrefs.SetInt("GarageMode", 0);
			Invoke("intoGarage", 0.2f);
		}
		Invoke("startMusic", 0.2f);
	}
	void startMusic(){
		options.checkOptions();
	}
	
	void intoGarage(){
		IntoMenu(garageButtons);
	}
	
	void Update () {
		if (Input.GetMouseButtonUp(0)){
			Ray ray = UICam.ScreenPointToRay ( Input.mousePosition );
			RaycastHit hit;
			if ( Physics.Raycast (ray, out hit, 100.0f) ){
				// Two separate if-chains follow, and the second is checked even when the first
				// matched. The first four entries of buttons stand for garage, store, options and
				// play, in that order.
				if (hit.collider.gameObject == buttons[0]){
					IntoMenu(garageButtons);
					
						// Running the tween forward, resetting it and disabling the component
						// stops the tutorial highlight that a failed play attempt starts below.
						tutorialColor.PlayForward();
						tutorialColor.Reset();
						tutorialColor.enabled = false;
				}
				else if (hit.collider.gameObject == buttons[1]){
					IntoMenu(storeMenu);
				}
				else if (hit.collider.gameObject == buttons[2]){
					IntoMenu(optionsMenu);
				}
				else if (hit.collider.gameObject == buttons[3] || hit.collider.gameObject == editorPlayButton){
					// Play needs at least one entry in upgrades. With none, it plays cantPlay,
					// replays the buy-vehicle prompt and starts the tutorial highlight instead.
					if (editorScript.truckPartsScript.upgrades.Count > 0){
						OutOfMenu();
						// The scripts that move or aim mainCam are switched off, and
						// MenuCamMovement's repeating drift is cancelled, so they do not fight the
						// 2 s iTween move and rotation.
						mainCam.GetComponent<MenuCamMovement>().enabled = false;
						mainCam.GetComponent<MenuCamMovement>().CancelInvoke();
						mainCam.GetComponent<LookAtWithOffset>().enabled = false;
						iTween.MoveTo(mainCam,iTween.Hash("position",new Vector3(0,12,-11),"easeType","easeOutSine","time",2.0f));
						iTween.RotateTo(mainCam,iTween.Hash("rotation",new Vector3(0,180,0),"easeType","easeOutSine","time",2.0f));
						UIParent.SetActive(false);
						if (garageScript.dealerMode){
							garageScript.DisableDealer();
						}
						// The 2.1 s delay lets the 2 s camera tween finish before startGame shows
						// the loading screen.
						Invoke("startGame",2.1f);
						mainCam.GetComponent<PointSplinePathFollow>().enabled = false;
					}
					else{
						sounds.PlayOneShot(cantPlay);
						buyVehicle.Reset();
						buyVehicle.PlayForward();
						tutorialColor.Play();
					}
				}
				if (hit.collider.gameObject == everyplayButton){
					Everyplay.ShowWithPath("/feed/game");
				}
				else if (hit.collider.gameObject == exitButton){
					goBack();
				}
				else if (hit.collider.gameObject == moreGamesButton){
					Application.OpenURL ("http://belvono.example/");
				}
				else if (hit.collider.gameObject == twitterButton){
					Application.OpenURL ("https://twitter.com/belvono");
				}
				else if (hit.collider.gameObject == finalPlayButton){
					// The chosen level index reaches scene 1 only through the "level" PlayerPrefs
					// key.
					PlayerPrefs.SetInt("level", currentLevel);
					Application.LoadLevel(1);
				}
				else if (hit.collider.gameObject == toggleShadow){
					// Flips ShadowSetting between 1 and 0, so any stored value other than 1
					// becomes 1. It then reloads the current scene so the new value is read.
					if (PlayerPrefs.GetInt("ShadowSetting") == 1){
						PlayerPrefs.SetInt("ShadowSetting", 0);
					}
					else{
						PlayerPrefs.SetInt("ShadowSetting", 1);
					}
					Application.LoadLevel(Application.loadedLevel);
				}
			}
		}
		//Android Back button
		if (Input.GetKeyDown(KeyCode.Escape)){
			goBack();			
		}
	}
	
	void goBack(){
		
		// A row height above 240 means the row is at its closed 241.9, so no submenu is open and
		// Back quits. With a submenu open the row rests at 238.
		if (mainButtonsParent.transform.position.y > 240){
			Application.Quit();
		}
		else if (garageScript.dealerMode && !storeMenu.activeSelf){
			if (garageScript.dealerVehicle == 0){
				// The upgrades entry is removed only when dealerVehicle is 0, and that index is
				// the one removed.
				garageScript.truckPartsScript.upgrades.RemoveAt(garageScript.dealerVehicle);
			}
			garageScript.DisableDealerWithFade();
		}
		else if (garageScript.dealerMode && storeMenu.activeSelf){
			IntoMenu(garageButtons);
			Invoke("disableShop",menuMoveTime);
		}
		else if (garageScript.editMode && !storeMenu.activeSelf){
			garageScript.DisableEditMode();
		}
		
		else if (garageScript.editMode && storeMenu.activeSelf){
			IntoMenu(garageButtons);
			Invoke("disableShop",menuMoveTime);
		}
		else{
			OutOfMenu();
		}
	}
	
	void disableShop(){
		storeMenu.SetActive(false);
	}
	
	public void IntoMenu(GameObject currentMenu){
		// currentMenu is activated before any tween so its slide is visible. Every submenu is then
		// sent toward 280, and currentMenu gets a second move toward 246.2.
		currentMenu.SetActive(true);
		iTween.MoveTo(optionsMenu,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(garageButtons,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(storeMenu,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(currentMenu,iTween.Hash("y",246.2f,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(mainButtonsParent,iTween.Hash("y",238,"easeType","easeOutSine","time",menuMoveTime));		
		exitIcon.SetActive(false);
		backIcon.SetActive(true);
		
		
		sounds.PlayOneShot(menuSwooshIn);
	}
	
	void OutOfMenu(){
		// The submenus are deactivated only after menuMoveTime, so they stay visible while sliding
		// away.
		Invoke("disable",menuMoveTime);
		iTween.MoveTo(optionsMenu,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(garageButtons,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(storeMenu,iTween.Hash("y",280,"easeType","easeOutSine","time",menuMoveTime));
		iTween.MoveTo(mainButtonsParent,iTween.Hash("y",241.9f,"easeType","easeOutSine","time",menuMoveTime));		
		exitIcon.SetActive(true);
		backIcon.SetActive(false);
		
		
		sounds.PlayOneShot(menuSwooshOut);
	}
	
	void displayLevelTitle(){
		// Level entries hold full file paths. The persistent data folder prefix and ".txt" are
		// stripped for display, so "<persistentDataPath>/Canyon.txt" shows as "Canyon".
		string updated = levelLoadScript.levels[currentLevel].Replace ( Application.persistentDataPath + "/", string.Empty );
		levelNameText.text = updated.Replace(".txt",string.Empty);
	}
	
	void startGame(){
		loading.SetActive(true);
		Invoke("LoadLevel",2.0f);
	}
	void LoadLevel(){
		Application.LoadLevel(2);
	}
	
	void disable(){
		storeMenu.SetActive(false);
		optionsMenu.SetActive(false);
		garageButtons.SetActive(false);
	}
}
