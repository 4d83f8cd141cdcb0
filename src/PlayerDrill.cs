/*
 * Each physics step reads the drill axes and casts 0.2-unit rays from the current ship's named
 * drill points. A hit on a Mineral is drilled with drillPower if the inventory can take its
 * durability as weight; otherwise a throttled "Inventory Full" message shows. Downward drilling
 * takes priority over sideways. The spark flare moves to the drill point in use and is hidden when
 * there is no drill input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerDrill : MonoBehaviour {

	public float drillPower;

	private RaycastHit hit;

	[SerializeField]
	private GameObject flare;

	[SerializeField]
	public Spawnpoints[] drillPoints;

	private float nextShowFull;

	private int curShip;

	void Start(){
	}

	void FixedUpdate () {
		Drill ();
		// curShip is refreshed after drilling, so each step drills with the ship index read in the
		// step before.
		curShip = PlayerController.instance.ship.curShip;
	}

	public void ShowInventoryFullMessage(bool slave = false){
		// The message is shown at most once every two seconds.
		if (Time.time >= nextShowFull) {
			if (slave) {
				GameController.instance.mineralIndicator.txtMineral.text = "Inventory Full (Slave can't drill)";
			} else {
				GameController.instance.mineralIndicator.txtMineral.text = "Inventory Full";
			}

			GameController.instance.mineralIndicator.gameObject.SetActive (true);
			nextShowFull = Time.time + 2f;
		}
	}

	void Drill(){
		if (Input.GetAxis ("DrillVertical") < 0f) {
			for (int i = 0; i < drillPoints[curShip].getBotSpawnpoint().Count; i++) {
				if (Physics.Raycast (drillPoints[curShip].getBotSpawnpoint()[i].position, Vector3.down, out hit, 0.2f)) {
					Mineral m = hit.transform.GetComponent<Mineral> ();
					if (m != null) {
						// Durability is truncated to an int before the weight check, so 2.9 counts
						// as 2.
						if (PlayerController.instance.inventory.canHandleWeight ((int)m.getDurability ())) {
							m.Drill (drillPower, false);

							DrillSparks (-1);
						} else {
							ShowInventoryFullMessage ();
						}
					}
				}
			}
		} else if (Input.GetAxis ("DrillHorizontal") != 0f) {
			if (Input.GetAxis ("DrillHorizontal") < 0f) {
				for (int i = 0; i < drillPoints[curShip].getLeftSpawnpoint().Count; i++) {
					if (Physics.Raycast (drillPoints[curShip].getLeftSpawnpoint()[i].position, Vector3.left, out hit, 0.2f)) {
						Mineral m = hit.transform.GetComponent<Mineral> ();
						if (m != null) {
							if (PlayerController.instance.inventory.canHandleWeight ((int)m.getDurability ())) {
								m.Drill (drillPower, true);

								// DrillSparks adds one to side, so with more than three points the
								// left spark uses index 2, otherwise index 1.
								if (drillPoints[curShip].spawnpoints.Count > 3) {
									DrillSparks (1);
								} else {
									DrillSparks (0);
								}
							} else {
								ShowInventoryFullMessage ();
							}
						}
					}
				}
			} else {
				for (int i = 0; i < drillPoints[curShip].getRightSpawnpoint().Count; i++) {
					if (Physics.Raycast (drillPoints[curShip].getRightSpawnpoint()[i].position, Vector3.right, out hit, 0.2f)) {
						Mineral m = hit.transform.GetComponent<Mineral> ();
						if (m != null) {
							if (PlayerController.instance.inventory.canHandleWeight ((int)m.getDurability ())) {
								m.Drill (drillPower, true);

								// The right spark goes to the last point: with four points, side
								// is 2 and the index is 3.
								DrillSparks (drillPoints[curShip].spawnpoints.Count-2);
							} else {
								ShowInventoryFullMessage ();
							}
						}
					}
				}
			}
		} else {
			StopFlares ();
		}
	}

	void DrillSparks(int side){
		// side is offset by one, so the downward call with -1 uses index 0.
		flare.transform.position = drillPoints[curShip].spawnpoints[side+1].position;
		flare.SetActive (true);
	}

	void StopFlares(){
		flare.SetActive (false);
	}
}

[System.Serializable]
public class Spawnpoints {

	public int shipID;
	public List<Transform> spawnpoints;

	/// <summary>
	/// Each getter builds a new list of the points whose name contains the word, keeping list
	/// order.
	/// </summary>
	public List<Transform> getBotSpawnpoint(){
		List<Transform> spawns = new List<Transform>();
		for (int i = 0; i < spawnpoints.Count; i++) {
			if (spawnpoints [i].name.Contains ("Bot")) {
				spawns.Add (spawnpoints [i]);
			}
		}
		return spawns;
	}

	public List<Transform> getLeftSpawnpoint(){
		List<Transform> spawns = new List<Transform>();
		for (int i = 0; i < spawnpoints.Count; i++) {
			if (spawnpoints [i].name.Contains ("Left")) {
				spawns.Add (spawnpoints [i]);
			}
		}
		return spawns;
	}

	public List<Transform> getRightSpawnpoint(){
		List<Transform> spawns = new List<Transform>();
		for (int i = 0; i < spawnpoints.Count; i++) {
			if (spawnpoints [i].name.Contains ("Right")) {
				spawns.Add (spawnpoints [i]);
			}
		}
		return spawns;
	}
}
