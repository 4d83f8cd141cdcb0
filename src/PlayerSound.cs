using UnityEngine;

public class PlayerSound : MonoBehaviour {

	public AudioClip[] sounds;

	/// <summary>
	/// Plays the clip of that name on this object's AudioSource; an unknown name plays nothing.
	/// </summary>
	public void PlaySound(string name){
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds [i].name == name) {
				GetComponent<AudioSource> ().PlayOneShot (sounds [i]);
				return;
			}
		}
	}
}
