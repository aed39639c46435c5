/*
 * Plays engine audio for the selected truck. Start plays the engine's start clip, and half a
 * second later the motor clip loops and Motor runs every frame. Pitch follows the wheels' average
 * angular speed inside the speed band it falls in. A change of band, or of the reverse state,
 * triggers a shift: the shift sound plays and volume dips to 0 and back to 1 through Shift.
 * shiftCoolDown spaces out band shifts.
 */
using UnityEngine;

public class MotorSounds : MonoBehaviour {
	
	public AudioSource sounds;
	
	public AudioSource startSoundSource;
	
	public AudioClip[] startSounds;
	
	public AudioClip[] motorSounds;
	
	public AudioClip shiftSound;
	
	public float[] ranges;
	
	public float pitchStart,pitchRange,shiftSpeedIn,shiftSpeedOut,shiftCoolDown;
	
	public Rigidbody[] wheels;
	
	public CollisionParticles[] wheelCols;
	
	int toUse;
	
	int lastRange;
	
	public GetTruckParts truckParts;
	
	public TruckControls controlScript;
	
	bool motorStarted;
	
	bool shift,sDown;
	
	bool canShift = true;
	
	int lastGear;
	
	float volume = 1;
	
	public void Start () {
		// The engine index selects from both startSounds and motorSounds, so each array needs an
		// entry for every engine value.
		toUse = truckParts.upgrades[truckParts.selectTruck].engine;
		wheelCols = new CollisionParticles[4];
		for ( int w = 0; w < wheels.Length; w++) {
			wheelCols[w] = wheels[w].gameObject.GetComponent<CollisionParticles>();
		}
		startSoundSource.PlayOneShot(startSounds[toUse]);
		Invoke("startMotor",0.5f);
	}
	
	void startMotor(){
		sounds.clip = motorSounds[toUse];
		sounds.Play();
		sounds.loop = true;
		motorStarted = true;
	}
	
	void Update () {
		if (motorStarted){
			Motor();
		}
	}
	
	void Motor(){
		float pitch = 1;
		
		float average = 0;
		for ( int w = 0; w < wheels.Length; w++) {
			
			average += wheels[w].angularVelocity.magnitude;
			
		}
		// The summed speed is divided by a fixed 4, not by wheels.Length.
		average /= 4;
		
		int range = 0;
		
		// range stops at the first band where ranges[r] < average < ranges[r+1]. With no match the
		// loop runs to the end and Min pulls it back to the last band, so ranges needs at least
		// two entries.
		for ( ; range < ranges.Length-1; range++) {
			if (average > ranges[range] && average < ranges[range+1]){
				break;
			}
		}
		range = Mathf.Min(range,ranges.Length-2);
		
		float fullRange = ranges[range+1]-ranges[range];
		
		float current = average-ranges[range];
		
		// With ranges {0,10,20} and an average of 15, range is 1, scaled is 0.5 and pitch is
		// pitchStart + pitchRange/2. Speeds past the last edge give scaled above 1.
		float scaled = current/fullRange;
		
		pitch = pitchStart+(pitchRange*scaled);
		
		if (range != lastRange && canShift == true){
			shift = true;
			sDown = true;
			lastRange = range;
			canShift = false;
			Invoke("ShiftCoolDown",shiftCoolDown);
			sounds.pitch = 0.8f;
			sounds.PlayOneShot(shiftSound);
		}
		
		if (shift){
			Shift();
		}
		
		if (controlScript.reverse != lastGear){
			shift = true;
			sDown = true;
			lastRange = range;
			canShift = false;
			Invoke("ShiftCoolDown",shiftCoolDown);
			sounds.pitch = 0.8f;
			sounds.PlayOneShot(shiftSound);
			Shift();
			lastGear = controlScript.reverse;
		}
		
		sounds.pitch = pitch;
		sounds.volume = volume;
	}
	
	void ShiftCoolDown(){
		canShift = true;
	}
	
	void Shift(){
		if (sDown){
			volume = Mathf.MoveTowards(volume,0,shiftSpeedIn*Time.deltaTime);
		}
		else{
			volume = Mathf.MoveTowards(volume,1,shiftSpeedOut*Time.deltaTime);
		}
		// Exact comparison works here because MoveTowards returns the target itself once it
		// reaches it.
		if (volume == 0){
			sDown = false;
		}
		if (volume == 1){
			shift = false;
		}
	}
}
