using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that owns the upgrade and tool lists; ids are list indices, like MineralDB's.
/// </summary>
public class ShopDB : MonoBehaviour {

	public static ShopDB instance;

	[SerializeField]
	private List<ItemInfo> upgrades;
	[SerializeField]
	private List<ItemInfo> tools;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != null) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Returns the stored instance, so List.Remove finds an upgrade taken from here earlier.
	/// </summary>
	public ItemInfo getItemInfoByID(int id){
		return upgrades [id];
	}

	public ItemInfo getToolInfoByID(int id){
		return tools [id];
	}
}

[System.Serializable]
public class ItemInfo {

	public enum ItemTypes { DRILL, FUEL, HULL, STORAGE }

	[SerializeField]
	private int ID;
	[SerializeField]
	private string name;
	[SerializeField]
	private ItemTypes type;
	[SerializeField]
	private float value;
	[SerializeField]
	private Color color;
	[SerializeField]
	private float price;

	public ItemInfo(int id, string n, ItemTypes t, float v, Color c, float p){
		ID = id;
		name = n;
		type = t;
		value = v;
		color = c;
		price = p;
	}

	public int getID(){
		return ID;
	}

	public string getName(){
		return name;
	}

	public ItemTypes getType(){
		return type;
	}

	public float getValue(){
		return value;
	}

	public Color getColor(){
		return color;
	}

	public float getPrice(){
		return price;
	}
}
