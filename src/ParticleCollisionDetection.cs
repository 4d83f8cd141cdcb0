/*
 * Plays the hit sound through this object's AudioSource when its particles hit an object whose
 * name contains "Meteor".
 */
using UnityEngine;

public class ParticleCollisionDetection : MonoBehaviour {

	public AudioClip hitSound;

	void Start () {
	
	}

	void Update () {
	
	}

	void OnParticleCollision(GameObject other){
		if (other.name.Contains ("Meteor")) {
			GetComponent<AudioSource> ().PlayOneShot (hitSound);
		}
	}
}
