using UnityEngine;
using UnityEngine.UI;

public class PlayerShops : MonoBehaviour {

	public GameObject[] menus;
	public Text txtMinerals;

	public void HideMenus(){
		for (int i = 0; i < menus.Length; i++) {
			menus [i].SetActive (false);
		}
	}

	/// <summary>
	/// One line for each carried mineral: name, count and unit price.
	/// </summary>
	public void UpdateMineralProcessorMinerals(){
		int[] counts = PlayerController.instance.inventory.getMineralCounts ();
		string text = string.Empty;
		for (int i = 0; i < counts.Length; i++) {
			if (counts [i] > 0) {
				MineralInfo info = MineralDB.instance.getMineralInfoByID (i);
				text += info.getName () + " x" + counts [i] + " (" + info.getPrice () + "$)\n";
			}
		}
		txtMinerals.text = text;
	}
}
