using UnityEngine;

public class PlayerExplosion : MonoBehaviour {

	public bool canExplode = true;
	public GameObject explosionEffect;
	public float radius = 1.5f;
	public float duration = 1f;

	/// <summary>
	/// Breaks every cell within radius of the player; they are saved as mined, lava aside, but not
	/// collected.
	/// A second explosion waits until this one's effect is over.
	/// </summary>
	public void Explode(){
		if (!canExplode) {
			return;
		}
		canExplode = false;
		explosionEffect.transform.position = transform.position;
		explosionEffect.SetActive (true);

		Mineral[] minerals = FindObjectsOfType<Mineral> ();
		for (int i = 0; i < minerals.Length; i++) {
			if (Vector3.Distance (minerals [i].transform.position, transform.position) <= radius) {
				// Lava is never saved as mined, as in Mineral.CheckDurability: a loaded chunk must
				// give its ID 0 cells their lava rolls in the same order.
				if (!minerals [i].getName ().Contains ("Lava")) {
					Vector2 pos = GameController.instance.mapGenerator.getMineralPositionToArray (minerals [i].transform.position);
					PlayerSave.instance.AddMined ((int)pos.x, (int)pos.y);
				}
				Destroy (minerals [i].gameObject);
			}
		}
		Invoke ("EndExplosion", duration);
	}

	void EndExplosion(){
		explosionEffect.SetActive (false);
		canExplode = true;
	}
}
