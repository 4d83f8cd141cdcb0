/*
 * Floats a text label upward at 30 units per second; once it passes y 100 it is moved back to y 50
 * and hidden, ready for the next activation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineralDrillIndicator : MonoBehaviour {

	public Text txtMineral;
	public RectTransform rect;

	void OnEnable(){
		if (rect == null) {
			rect = GetComponent<RectTransform> ();
		}
	}

	void FixedUpdate () {
		rect.localPosition = new Vector3 (0f, rect.localPosition.y + 30f * Time.deltaTime, 0f);
		if (rect.localPosition.y > 100f) {
			rect.localPosition = new Vector3 (0f, 50f, 0f);
			gameObject.SetActive (false);
		}
	}
}
