using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour {

	public Text txtCash, txtLoad;
	public Transform needle;

	/// <summary>
	/// Cash, load and fuel change in many places, so the HUD is refreshed every frame too.
	/// </summary>
	void Update () {
		UpdateCash ();
		UpdateMinerals ();
		UpdateNeedle ();
	}

	public void UpdateCash(){
		txtCash.text = PlayerController.instance.inventory.cash + "$";
	}

	public void UpdateMinerals(){
		PlayerInventory inventory = PlayerController.instance.inventory;
		txtLoad.text = inventory.curLoad + "/" + inventory.maxLoad;
	}

	/// <summary>
	/// The needle turns from 90° at an empty tank to -90° at a full one.
	/// </summary>
	public void UpdateNeedle(){
		needle.localRotation = Quaternion.Euler (0f, 0f, 90f - 180f * (PlayerController.instance.fuel.fuel / 100f));
	}
}
