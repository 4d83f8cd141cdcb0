/*
 * Acts as the player's hub. Start gathers the sibling player components and restores a save when
 * PlayerPrefs "Load" is 1. From one second in, it checks four times a second which map row the
 * player is on, so the map generator can handle that chunk. It also turns player state into one
 * semicolon-separated save string and reads the same layout back.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PlayerController : MonoBehaviour {

	public static PlayerController instance;

	public PlayerDrill drill;
	public PlayerInventory inventory;
	public PlayerMovement motor;
	public PlayerUI ui;
	public PlayerFuel fuel;
	public PlayerHull hull;
	public PlayerSound sound;
	public PlayerShops shops;
	public PlayerExplosion explosion;
	public PlayerShip ship;

	public int daysSurvive;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != null) {
			Destroy (gameObject);
		}
	}

	void Start () {
		drill = GetComponent<PlayerDrill> ();
		inventory = GetComponent<PlayerInventory> ();
		motor = GetComponent<PlayerMovement> ();
		fuel = GetComponent<PlayerFuel> ();
		ui = GetComponent<PlayerUI>();
		hull = GetComponent<PlayerHull> ();
		sound = GetComponent<PlayerSound>();
		explosion = GetComponent<PlayerExplosion>();
		ship = GetComponent<PlayerShip> ();
		shops = GetComponent<PlayerShops> ();


		if (PlayerPrefs.GetInt ("Load") == 1) {
			PlayerSave.instance.loadGameCallBack ();
		}

		InvokeRepeating ("CheckDepth", 1f, 0.25f);
	}

	void CheckDepth(){
		if(GameController.instance.mapGenerator != null && GameController.instance.mapGenerator.ready){
			// Only the row of the converted array position is passed on, and only once the
			// generator reports ready.
			Vector2 arrayPos = GameController.instance.mapGenerator.getMineralPositionToArray (transform.position);
			GameController.instance.mapGenerator.CheckChunk ((int)arrayPos.y);
		}
	}

	public string getSaveText(){
		// The inventory is sold before writing, so carried minerals end up in the saved cash.
		inventory.sellAll ();
		string data = string.Empty;
		// Fields in order are drill power; upgrade IDs; tool IDs; cash; fuel,consumption;
		// health,max health; days; ship, for example "5;1,3;;250;80.5,1;90,100;2;0".
		data += drill.drillPower + ";";

		for (int i = 0; i < inventory.upgrades.Count; i++) {
			data += inventory.upgrades[i].getID ();
			if (i < inventory.upgrades.Count - 1) {
				data += ",";
			}
		}
		data += ";";
		for (int i = 0; i < inventory.tools.Count; i++) {
			data += inventory.tools[i].getID ();
			if (i < inventory.tools.Count - 1) {
				data += ",";
			}
		}
		data += ";";

		data += inventory.cash + ";";
		data += fuel.fuel.ToString (CultureInfo.InvariantCulture) + "," + fuel.fuelConsumption.ToString (CultureInfo.InvariantCulture) + ";";
		data += hull.health + "," + hull.maxHealth + ";";
		data += daysSurvive + ";";
		data += ship.curShip; 
		return data;
	}

	public void LoadGame(string save){
		string[] data = save.Split (';');

		string[] upg = data [1].Split (',');
		string[] tool = data [2].Split (',');
		string[] fueld = data [4].Split (',');
		string[] hulld = data [5].Split (',');

		daysSurvive = int.Parse (data [6]);

		int shipID = int.Parse (data [7]);

		drill.drillPower = float.Parse (data [0]);
		ship.curShip = shipID;
		ship.UpdateShip ();

		// An empty list was saved as an empty field, which splits into one empty string, so this
		// guard skips it.
		if (upg.Length > 0 && upg [0] != string.Empty) {
			for (int i = 0; i < upg.Length; i++) {
				if (upg [i] == string.Empty) {
					continue;
				}
				inventory.GetUpgrade (int.Parse (upg [i]));
			}
		}

		if (tool.Length > 0 && tool [0] != string.Empty) {
			for (int i = 0; i < tool.Length; i++) {
				if (tool [i] == string.Empty) {
					continue;
				}

				ItemInfo toolInfo = ShopDB.instance.getToolInfoByID (int.Parse (tool [i]));
				inventory.tools.Add (toolInfo);
			}
		}
		instance.inventory.UpdateToolTexts ();

		// Cash, fuel and hull are set after the upgrades are re-applied, so the saved numbers are
		// the ones left in effect.
		inventory.cash = float.Parse (data [3]);
		fuel.fuel = float.Parse (fueld [0], CultureInfo.InvariantCulture);
		fuel.fuelConsumption = float.Parse (fueld [1], CultureInfo.InvariantCulture);
		hull.health = int.Parse (hulld [0]);
		hull.maxHealth = int.Parse (hulld [1]);
	}
}
