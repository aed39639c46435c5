/*
 * Holds per-piece data, and on every collision asks soundPlayer to play collideSound at this
 * position, passing the impact's relative speed.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour {
	
	[HideInInspector]
	public int pieceType;
	public float weight;
	
	public Vector3 originPosition,originRotation;
	
	public int isDynamic;
	
	public WorldCollideSounds soundPlayer;
	
	public AudioClip collideSound;
	void OnCollisionEnter (Collision collider) {
		soundPlayer.playSound(collideSound,transform.position,collider.relativeVelocity.magnitude);
	}
}
