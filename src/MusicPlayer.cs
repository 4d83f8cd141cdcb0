/*
 * Every two seconds, plays a random clip from the music list if the source is silent. The volume
 * sliders feed the music source and every effect source.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class MusicPlayer : MonoBehaviour {

	public AudioClip[] music;
	AudioSource source;

	public Slider volumeSlider, effectsSlider;

	public AudioSource[] effects;

	public float masterVolume = 0.5f;
	public float effectsVolume = 0.1f;

	void Start () {
		source = GetComponent<AudioSource> ();

		InvokeRepeating ("CheckMusic", 0f, 2f);

		if (PlayerPrefs.GetInt ("Load") == 1) {
			string save = SaveFile.LoadGame (PlayerSave.instance.fileName);
			// The third line of the save holds the master and effects volumes as comma-separated
			// invariant-culture numbers, for example "0.5,0.1".
			string data = save.Split ('\n') [2];

			if (data != string.Empty) {
				float vol = float.Parse (data.Split (',') [0], CultureInfo.InvariantCulture);
				float eVol = float.Parse (data.Split (',') [1], CultureInfo.InvariantCulture);

				GameController.instance.GetComponent<MusicPlayer> ().masterVolume = vol;
				GameController.instance.GetComponent<MusicPlayer> ().effectsVolume = eVol;

				volumeSlider.value = vol;
				effectsSlider.value = eVol;
			}
		}
	}

	void CheckMusic(){
		if (!source.isPlaying) {
			ChangeMusic ();
		}
	}

	void ChangeMusic(){
		// With int bounds, Random.Range excludes the upper bound, so any index from 0 to Length-1
		// can be picked, including a repeat.
		source.clip = music [Random.Range (0, music.Length)];
		source.Play ();
	}

	public void ChangeVolume(){
		masterVolume = volumeSlider.value;
		source.volume = masterVolume;
	}

	public void ChangeFXVolume(){
		effectsVolume = effectsSlider.value;
		for (int i = 0; i < effects.Length; i++) {
			effects [i].volume = effectsVolume;
		}
	}
}
