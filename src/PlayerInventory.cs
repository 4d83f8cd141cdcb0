/*
 * Holds the player's carried minerals, bought upgrades, consumable tools and cash, and applies
 * purchases to the ship. Each mineral adds its truncated durability to curLoad, and sellAll sells
 * the whole load at once and resets it. Buying an upgrade checks cash and ownership through
 * hasUpgradeOrBetter. It then sets the matching drill, fuel, hull or storage stat to the item
 * value plus the current ship's bonus, and tints a ship material. Tools are stacked as one list
 * entry per unit, and the has* methods consume them one at a time and refresh the tool counters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerInventory : MonoBehaviour
{

    public int maxLoad;
    /// <summary>
    /// Sum of the truncated durabilities of carried minerals. addWeight does not cap it at maxLoad;
    /// canHandleWeight is the separate test.
    /// </summary>
    public int curLoad;
    public List<MineralInfo> inventory;
    public List<ItemInfo> upgrades;
    /// <summary>
    /// One entry per owned tool unit. Counting and consuming go by getName matching "Explosives",
    /// "Beacon" or "Insurance".
    /// </summary>
    public List<ItemInfo> tools;

    public float cash;

    public Text txtExplosive, txtBeacon, txtInsurance;

    // Use this for initialization
    void Start()
    {
        // Each session starts with an empty mineral list, replacing whatever the inspector held.
        inventory = new List<MineralInfo>();
    }

    // Update is called once per frame
    void Update()
    {
        // hasExplosion comes last because it consumes an explosive. With short-circuit evaluation,
        // one is used up only when the button was pressed and the explosion is ready.
        if (Input.GetButtonDown("Explosive") && PlayerController.instance.explosion.canExplode && hasExplosion())
        {
            PlayerController.instance.explosion.Explode();
        }
        if (Input.GetButtonDown("Beacon") && hasBeacon())
        {
            PlayerController.instance.sound.PlaySound("Teleport");
            // The beacon has already been consumed by hasBeacon, and the player is moved to this
            // fixed position.
            transform.position = new Vector3(1.6f, 1f, 0);
        }
    }

    /// <summary>
    /// Counts carried minerals with the given ID by a linear scan, returning 0 when none match.
    /// </summary>
    public int getMineralCount(int id)
    {
        int count = 0;
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].getID() == id)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A match removes that tool and refreshes the counters. Returning at once keeps the removal
    /// safe inside the loop and consumes at most one unit per call; the next two methods work the
    /// same way.
    /// </summary>
    public bool hasBeacon()
    {
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Beacon")
            {
                tools.Remove(tools[i]);
                UpdateToolTexts();
                return true;
            }
        }
        return false;
    }

    public bool hasExplosion()
    {
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Explosives")
            {
                tools.Remove(tools[i]);
                UpdateToolTexts();
                return true;
            }
        }
        return false;
    }

    public bool hasInsurance()
    {
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Insurance")
            {
                tools.Remove(tools[i]);
                UpdateToolTexts();
                return true;
            }
        }
        return false;
    }

    public void addMineral(MineralInfo info)
    {
        // Weight is durability cast to int, so it truncates: durability 3.7 adds 3 to curLoad. No
        // capacity check happens here.
        addWeight((int)info.getDurability());
        inventory.Add(info);
    }

    public void addWeight(int weight)
    {
        curLoad += weight;
    }

    public void removeWeight(int weight)
    {
        curLoad -= weight;
    }

    public void sellAll()
    {
        PlayerController.instance.sound.PlaySound("Buy");
        float total = 0;
        for (int i = 0; i < inventory.Count; i++)
        {
            // Any mineral with ID 16 in the sold load writes 2911 to the "Win" PlayerPrefs key.
            if (inventory[i].getID() == 16)
            {
                PlayerPrefs.SetInt("Win", 2911);
            }

            total += inventory[i].getPrice();
        }

        PlayerController.instance.inventory.cash += total;
        // Load is zeroed rather than reduced, since every carried mineral is sold.
        curLoad = 0;
        inventory.Clear();
        PlayerController.instance.ui.UpdateCash();

        PlayerController.instance.shops.UpdateMineralProcessorMinerals();
        PlayerController.instance.shops.HideMenus();
    }

    public void BuyFuel(float price)
    {
        PlayerController.instance.sound.PlaySound("Buy");
        // Deducts the price as given, then refreshes the cash and fuel needle displays.
        cash -= price;

        PlayerController.instance.ui.UpdateCash();
        PlayerController.instance.ui.UpdateNeedle();
        PlayerController.instance.shops.HideMenus();
    }

    /// <summary>
    /// Scans every upgrade of the requested type. Each match sets the result to its ID, then to
    /// 2911 when that ID is at least the requested one, so the last matching entry decides.
    /// Example: owning DRILL ID 3, asking for 5 returns 3, asking for 3 or 2 returns 2911, and with
    /// no DRILL owned it returns -1.
    /// </summary>
    public int hasUpgradeOrBetter(ItemInfo.ItemTypes type, int id)
    {
        int tmp = -1; // -1 : no upgrade, id : if upgrade was found, 2911 : if upgrade is already better

        for (int i = 0; i < upgrades.Count; i++)
        {
            if (type == upgrades[i].getType())
            {
                tmp = upgrades[i].getID();
                if (id <= upgrades[i].getID())
                {
                    tmp = 2911;
                }
            }
        }

        return tmp;
    }

    /// <summary>
    /// Applies an upgrade by ID with no price or ownership check, then appends it to upgrades
    /// without removing an older one of the same type.
    /// </summary>
    public void GetUpgrade(int id)
    {
        ItemInfo curInfo = ShopDB.instance.getItemInfoByID(id);

        switch (curInfo.getType())
        {
            case ItemInfo.ItemTypes.DRILL:
                // The stat is the item value plus the current ship's bonus, e.g. drill value 2 on
                // a ship with bonus 0.5 gives drillPower 2.5.
                PlayerController.instance.drill.drillPower = curInfo.getValue()+ PlayerController.instance.ship.getShipInfo().drillSpeedBonus;
                changeDrillColor(curInfo.getColor());
                if (SteamManager.Initialized)
                {
                    SteamController.instance.achievements.SetUpgrade("Drill");
                }
                break;
            case ItemInfo.ItemTypes.FUEL:
                PlayerController.instance.fuel.fuelConsumption = curInfo.getValue() + PlayerController.instance.ship.getShipInfo().fuelBonus;
                changeFuelColor(curInfo.getColor());
                if (SteamManager.Initialized)
                {
                    SteamController.instance.achievements.SetUpgrade("Fuel");
                }
                break;
            case ItemInfo.ItemTypes.HULL:
                // Hull and storage are ints, so the sum is rounded: 100 + 25.6 gives 126.
                PlayerController.instance.hull.maxHealth = Mathf.RoundToInt(curInfo.getValue() + PlayerController.instance.ship.getShipInfo().hullBonus);
                changeHullColor(curInfo.getColor());
                if (SteamManager.Initialized)
                {
                    SteamController.instance.achievements.SetUpgrade("Hull");
                }
                break;
            case ItemInfo.ItemTypes.STORAGE:
                PlayerController.instance.inventory.maxLoad = Mathf.RoundToInt(curInfo.getValue() + PlayerController.instance.ship.getShipInfo().storageBonus);
                changeStorageColor(curInfo.getColor());
                if (SteamManager.Initialized)
                {
                    SteamController.instance.achievements.SetUpgrade("Storage");
                }
                break;
        }

        upgrades.Add(curInfo);
    }

    public void BuyUpgrade(int id)
    {
        
        ItemInfo curInfo = ShopDB.instance.getItemInfoByID(id);
        int owned = hasUpgradeOrBetter(curInfo.getType(), curInfo.getID());

        // Buys only when the price is at most cash (equal is allowed) and the owned upgrade of
        // this type isn't already this ID or higher.
        if (curInfo.getPrice() <= cash && owned != 2911)
        {
            PlayerController.instance.sound.PlaySound("Buy");
            switch (curInfo.getType())
            {
                case ItemInfo.ItemTypes.DRILL:
                    PlayerController.instance.drill.drillPower = curInfo.getValue() + PlayerController.instance.ship.getShipInfo().drillSpeedBonus;
                    changeDrillColor(curInfo.getColor());
                    if (SteamManager.Initialized)
                    {
                        SteamController.instance.achievements.SetUpgrade("Drill");
                    }
                    break;
                case ItemInfo.ItemTypes.FUEL:
                    PlayerController.instance.fuel.fuelConsumption = curInfo.getValue() + PlayerController.instance.ship.getShipInfo().fuelBonus;
                    changeFuelColor(curInfo.getColor());
                    if (SteamManager.Initialized)
                    {
                        SteamController.instance.achievements.SetUpgrade("Fuel");
                    }
                    break;
                case ItemInfo.ItemTypes.HULL:
                    PlayerController.instance.hull.maxHealth = Mathf.RoundToInt(curInfo.getValue() + PlayerController.instance.ship.getShipInfo().hullBonus);
                    changeHullColor(curInfo.getColor());
                    if (SteamManager.Initialized)
                    {
                        SteamController.instance.achievements.SetUpgrade("Hull");
                    }
                    break;
                case ItemInfo.ItemTypes.STORAGE:
                    PlayerController.instance.inventory.maxLoad = Mathf.RoundToInt(curInfo.getValue() + PlayerController.instance.ship.getShipInfo().storageBonus);
                    changeStorageColor(curInfo.getColor());
                    if (SteamManager.Initialized)
                    {
                        SteamController.instance.achievements.SetUpgrade("Storage");
                    }
                    break;
            }
            // The order is effect, then charge, then swap. The previous upgrade of this type,
            // looked up by the ID hasUpgradeOrBetter returned, is removed before the new one is
            // added.
            cash -= curInfo.getPrice();

            if (owned != -1)
            {
                upgrades.Remove(ShopDB.instance.getItemInfoByID(owned));
            }

            upgrades.Add(curInfo);
            PlayerController.instance.ui.UpdateCash();
        }
        else
        {
            PlayerController.instance.sound.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Tools stack, so there is no ownership check and each purchase appends another entry. The
    /// info comes from the tool table, not the upgrade table.
    /// </summary>
    public void BuyTool(int id)
    {
        //Tool
        ItemInfo info = ShopDB.instance.getToolInfoByID(id);
        if (info.getPrice() <= cash)
        {
            PlayerController.instance.sound.PlaySound("Buy");
            cash -= info.getPrice();

            tools.Add(info);
            PlayerController.instance.ui.UpdateCash();
            UpdateToolTexts();

            if (SteamManager.Initialized)
            {
                SteamController.instance.achievements.AddTools(info.getName());
            }
        }
        else
        {
            PlayerController.instance.sound.PlaySound("NoMoney");
        }



    }

    public void UpdateToolTexts()
    {
        // Labels show each count as "x" plus the number, e.g. "x3".
        txtExplosive.text = "x" + explosionCount();
        txtBeacon.text = "x" + beaconCount();
        txtInsurance.text = "x" + insuranceCount();
    }
    public int explosionCount()
    {
        int count = 0;
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Explosives")
            {
                count++;
            }
        }
        return count;
    }
    public int beaconCount()
    {
        int count = 0;
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Beacon")
            {
                count++;
            }
        }
        return count;
    }
    public int insuranceCount()
    {
        int count = 0;
        for (int i = 0; i < tools.Count; i++)
        {
            if (tools[i].getName() == "Insurance")
            {
                count++;
            }
        }
        return count;
    }

    private void changeDrillColor(Color c)
    {
        // Tints material 0 on the parent mesh of every drill spawn point belonging to the current
        // ship.
        List<Transform> sp = PlayerController.instance.drill.drillPoints[PlayerController.instance.ship.curShip].spawnpoints;
        foreach (Transform t in sp)
        {
            t.parent.GetComponent<MeshRenderer>().materials[0].color = c;
        }        
    }

    private void changeFuelColor(Color c)
    {
        // Needs a child named "Ship" plus curShip that has a ShipBody child. Fuel, hull and
        // storage tint ShipBody materials 1, 0 and 2 respectively.
        PlayerController.instance.transform.FindChild("Ship" + PlayerController.instance.ship.curShip).FindChild("ShipBody").GetComponent<MeshRenderer>().materials[1].color = c;
    }

    private void changeHullColor(Color c)
    {
        PlayerController.instance.transform.FindChild("Ship" + PlayerController.instance.ship.curShip).FindChild("ShipBody").GetComponent<MeshRenderer>().materials[0].color = c;
    }

    private void changeStorageColor(Color c)
    {
        PlayerController.instance.transform.FindChild("Ship" + PlayerController.instance.ship.curShip).FindChild("ShipBody").GetComponent<MeshRenderer>().materials[2].color = c;
    }

    /// <summary>
    /// Builds a histogram indexed by mineral ID, so IDs must lie from 0 to the mineral count minus
    /// 1. Example: four minerals and carried IDs 0, 2, 2 give [1, 0, 2, 0].
    /// </summary>
    public int[] getMineralCounts()
    {
        int[] tmp = new int[MineralDB.instance.getAllMinerals().Count];

        for (int i = 0; i < inventory.Count; i++)
        {
            tmp[inventory[i].getID()]++;
        }

        return tmp;
    }

    public bool canHandleWeight(int weight)
    {
        // The limit is inclusive: with curLoad 8 and maxLoad 10, weight 2 fits and weight 3 does
        // not.
        if(curLoad+weight <= maxLoad)
        {
            return true;
        }
        return false;
    }

}
