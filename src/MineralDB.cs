/*
 * Holds the mineral list set in the inspector and exposes it through one static instance. Start
 * adds the difficulty to one entry and then asks the map generator to build the map, so generation
 * reads the adjusted table. Lookups work by list index, by a name fragment or by an abundancy
 * cutoff.
 */
using UnityEngine;
using System.Collections.Generic;

public class MineralDB : MonoBehaviour {

	public static MineralDB instance;

	[SerializeField]
	private List<MineralInfo> mineralDatabase;

	/// <summary>
	/// The first instance takes the static slot, and any later copy destroys its own game object.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != null) {
			Destroy (gameObject);
		}
	}

	void Start(){
		if (mineralDatabase != null && mineralDatabase.Count > 0) {
			if (SteamController.instance != null) {
				float diff = SteamController.instance.difficulty;
				// Entry 17 gets the difficulty added to its abundancy, so 0.3 with difficulty 0.2
				// becomes 0.5.
				mineralDatabase [17].setAbundancy (mineralDatabase [17].getAbundancy () + diff);
			}
			GameController.instance.mapGenerator.GenerateMap ();
		} else {
			DelayedLoadMaterials ();
		}
	}

	void DelayedLoadMaterials(){
		if (mineralDatabase != null && mineralDatabase.Count > 0) {
			GameController.instance.mapGenerator.GenerateMap ();
		} else {
			DelayedLoadMaterials ();
		}
	}

	public MineralInfo getMineralInfoByID(int id){
		return mineralDatabase [id];
	}

	public List<MineralInfo> getAllMinerals(){
		return mineralDatabase;
	}

	public MineralInfo getMineralInfoByName(string name){
		for (int i = 0; i < getAllMinerals ().Count; i++) {
			// This matches when the given text contains an entry's name, so "Iron Ore" returns the
			// first entry named "Iron"; list order decides which entry wins.
			if (name.Contains (getAllMinerals () [i].getName ())) {
				return getAllMinerals () [i];
			}
		}
		return null;
	}

	public List<MineralInfo> getMineralByDepth(float percent){
		List<MineralInfo> availMinerals = new List<MineralInfo> ();

		for (int i = 0; i < getAllMinerals ().Count; i++) {
			// Entries whose abundancy is at or below percent are kept: with 0.4, an entry of 0.3
			// is returned and one of 0.5 is skipped.
			if (getMineralInfoByID (i).getAbundancy () > percent) {
				continue;
			}
			availMinerals.Add (getMineralInfoByID (i));
		}

		return availMinerals;
	}
}

[System.Serializable]
public class MineralInfo {

	[SerializeField]
	private int ID;
	[SerializeField]
	private Material material;

	[SerializeField]
	private string name;
	[SerializeField]
	private float durability;
	[SerializeField]
	private int sellPrice;

	[SerializeField]
	private float abundancy;

	public MineralInfo(int id, string n, Material mat, float d, float a){
		ID = id;
		name = n;
		material = mat;
		durability = d;
		abundancy = a;
	}

	public int getID(){
		return ID;
	}

	public Material getMaterial(){
		return material;
	}

	public string getName(){
		return name;
	}

	public float getDurability(){
		return durability;
	}

	public float getPrice(){
		return sellPrice;
	}

	public float getAbundancy(){
		return abundancy;
	}

	public void setAbundancy(float v){
		abundancy = v;
	}

	public void setPrice(int price){
		sellPrice = price;
	}
}
