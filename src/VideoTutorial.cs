using UnityEngine;
using UnityEngine.UI;

public class VideoTutorial : MonoBehaviour {
	public RawImage img;
	public MovieTexture video;

	// Use this for initialization
	void Start () {
		img.texture = video;
		video.Play();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape only stops playback; the object stays active.
		if (Input.GetKeyDown(KeyCode.Escape)){
			video.Stop();
		}
	}

	/// <summary>
	/// OnEnable runs before Start. Stop then Play restarts playback each time the object is
	/// enabled.
	/// </summary>
	void OnEnable () 
	{
		video.Stop();
		video.Play();
	}
}
