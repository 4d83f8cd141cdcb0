/*
 * Serializable record of one ship, whose bonus fields are added to upgrade values when upgrades
 * apply.
 */
using UnityEngine;

[System.Serializable]
public class ShipInfo {

    public int ID;
    public string name;
    public GameObject obj;
    public float colliderHeight;
    public float drillSpeedBonus;
    public float storageBonus;
    public float fuelBonus;
    public float hullBonus;

    public float price;

    public ShipInfo()
    {

    }
}
