using UnityEngine;
using System.Collections.Generic;

public class PlayerShip : MonoBehaviour {

	public int curShip;

	[SerializeField]
	private List<ShipInfo> ships;

	public ShipInfo getShipInfo(){
		return ships [curShip];
	}

	/// <summary>
	/// Shows only the current ship's model and fits the player's collider to its height.
	/// </summary>
	public void UpdateShip(){
		for (int i = 0; i < ships.Count; i++) {
			ships [i].obj.SetActive (i == curShip);
		}
		BoxCollider col = GetComponent<BoxCollider> ();
		col.size = new Vector3 (col.size.x, getShipInfo ().colliderHeight, col.size.z);
	}
}
