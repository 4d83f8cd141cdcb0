/*
 * Drives one map cell: each drill shrinks its box collider, and once either side is under 0.1 the
 * cell is destroyed, its grid position saved as mined, and its mineral added to the inventory if
 * the weight allows. Lava instead hurts the hull and explodes on any drill. Meteor hits come in
 * through Drill with force 291195, which keeps the mineral out of the inventory. Every kind check
 * matches text in the material name, so Start must run before getName.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mineral : MonoBehaviour
{
    BoxCollider col; // Collider of the prefab
    float durability;
    /// <summary>
    /// Working copy of the collider size; CheckDurability tests it, so Drill sets it first.
    /// </summary>
    Vector3 drilledSize; // Value used to subtract the size of the collider

    List<MeshRenderer> crystals;

    MeshRenderer mRenderer;

    // Start is called before the first frame update
    void Start()
    {
        mRenderer = GetComponent<MeshRenderer>();
        col = GetComponent<BoxCollider>();

        // Cells whose material name holds none of Dirt, Lava or Stone keep their Crystals child,
        // turned to a random X angle (0 to 359) and given this cell's material; the others delete
        // it, so the prefab needs a child named Crystals.
        if (!getName().Contains("Dirt") && !getName().Contains("Lava") && !getName().Contains("Stone"))
        {
            Transform crystalsHolder = transform.FindChild("Crystals");
            crystalsHolder.localRotation = Quaternion.Euler(new Vector3(Random.Range(0,360), crystalsHolder.localEulerAngles.y, crystalsHolder.localEulerAngles.z));

            crystals = new List<MeshRenderer>();

            int count = crystalsHolder.childCount;
            for (int i = 0; i < count; i++)
            {
                MeshRenderer crystalRenderer = crystalsHolder.GetChild(i).GetComponent<MeshRenderer>();
                crystalRenderer.material = GetComponent<MeshRenderer>().material;
                crystals.Add(crystalRenderer);
            }
        }
        else
        {
            Destroy(transform.FindChild("Crystals").gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Lava pulses only at quality level 2 or higher; PingPong on half the time runs the
        // emission from 0 to 1 and back every 4 seconds.
        if(getName().Contains("Lava") && QualitySettings.GetQualityLevel() >= 2)
        {
            Material mat = mRenderer.material;
            float emission = Mathf.PingPong(Time.time / 2, 1);
            Color baseCol = new Color(0.763f, 0.2367931f, 0f);

            Color finalColor = baseCol * Mathf.LinearToGammaSpace(emission);

            mat.SetColor("_EmissionColor", finalColor);
        }
    }

    /// <summary>
    /// Only rendering is switched; the collider stays as it is.
    /// </summary>
    public void DisableEnableMineral(bool enable)
    {
        GetComponent<LODGroup>().enabled = enable;
        GetComponent<MeshRenderer>().enabled = enable;
    }

    /// <summary>
    /// Reduce the size of the collider given the drilling power
    /// </summary>
    /// <param name="drillForce"> drill force of the player drill </param>
    /// <param name="side"> If hit left/right then false and if hit top/down then true </param>
    public void Drill(float drillForce, bool side)
    {
        if (col != null)
        {
            drilledSize = col.size;
            
            // Progress per call is force over durability, e.g. force 2 on durability 4 takes 0.5
            // off one side.
            float speed = drillForce * (1 / durability);

            if (getName().Contains("Lava"))
            {
                // A real drill on lava costs hull health: with maxHealth 300, health 240 (0.8)
                // loses 150 and health 200 loses 50. In either case, CheckDurability then blows
                // the lava up whatever its size.
                if (drillForce != 291195)
                {
                    speed = 1;
                    int health = PlayerController.instance.hull.health;
                    float maxHealth = PlayerController.instance.hull.maxHealth;
                    if (health / maxHealth > .75f)
                    {
                        PlayerController.instance.hull.health -= Mathf.RoundToInt(PlayerController.instance.hull.maxHealth / 2f);
                    }
                    else
                    {
                        PlayerController.instance.hull.health -= 50;
                    }
                }
                CheckDurability();
                return;
            }

            if (side)
            {
                drilledSize.x -= speed;
            }
            else
            {
                drilledSize.y -= speed;
            }

            col.size = drilledSize;

            // Bump depth follows the smaller side: a side of 0.4 gives 50 − 20 = 30, and a whole
            // side of 1 gives 0.
            if (col.size.x > col.size.y)
            {
                GetComponent<MeshRenderer>().material.SetFloat("_BumpScale", 50 - col.size.y * 50);
            }
            else
            {
                GetComponent<MeshRenderer>().material.SetFloat("_BumpScale", 50 - col.size.x * 50);
            }

            // The meteor force skips the sound and passes meteor=true, so nothing reaches the
            // inventory.
            if (drillForce != 291195)
            {
                if(PlayerController.instance != null)
                {
                    PlayerController.instance.sound.PlaySound("Drill");
                }
                CheckDurability();
            }
            else
            {
                CheckDurability(true);
            }
        }
    }

    public void CheckDurability(bool meteor = false)
    {
        if (drilledSize.x < .1 || drilledSize.y < .1)
        {
            if (!getName().Contains("Lava"))
            {
                if (PlayerController.instance != null)
                {
                    MineralInfo mineralInfo = MineralDB.instance.getMineralInfoByName(getName());
                    
                    // The mineral's durability is passed as its weight; a full inventory or a
                    // meteor hit leaves the mineral out, yet the cell is still removed.
                    if (mineralInfo != null && PlayerController.instance.inventory.canHandleWeight((int)mineralInfo.getDurability()) && !meteor)
                    {
                        PlayerController.instance.inventory.addMineral(mineralInfo);

                        if (mineralInfo.getID() == MineralDB.instance.getMineralInfoByName("DarkMatter").getID())
                        {
                            if (SteamManager.Initialized)
                            {
                                SteamController.instance.achievements.AddDarkMatter();
                            }

                            // WinGame and WinTimeAttack check this value before a game can be won;
                            // in time attack the win happens at once.
                            PlayerPrefs.SetInt("Win", 2911);
                            if (GameController.instance.timeAttack)
                            {
                                GameController.instance.WinTimeAttack();
                            }
                        }

                        int value = 1;
                        // While the indicator is visible, pickups add up: "+3 …" becomes "+4
                        // <name>". Any other text, such as "Inventory Full", starts again at +1.
                        if (GameController.instance.mineralIndicator.gameObject.activeInHierarchy && GameController.instance.mineralIndicator.txtMineral.text.StartsWith("+"))
                        {
                            string countText = GameController.instance.mineralIndicator.txtMineral.text.Split(' ')[0];
                            countText = countText.Remove(0, 1);
                            value = int.Parse(countText) + 1;
                        }
                        GameController.instance.mineralIndicator.txtMineral.text = "+" + value + " " + mineralInfo.getName();
                        GameController.instance.mineralIndicator.gameObject.SetActive(true);
                    }
                    // Saved as mined even when nothing was collected, so MapGenerator leaves the
                    // cell empty when the game is loaded.
                    Vector2 posToSave = GameController.instance.mapGenerator.getMineralPositionToArray(transform.position);
                    PlayerSave.instance.AddMined((int)posToSave.x, (int)posToSave.y);
                    PlayerController.instance.sound.PlaySound("Dirt");
                    PlayerController.instance.ui.UpdateMinerals();
                    if (SteamManager.Initialized)
                    {
                        SteamController.instance.achievements.AddMineralDrilled();
                        SteamController.instance.achievements.SetMaxDepthReached(Mathf.Abs(PlayerController.instance.transform.position.y));
                    }
                }
                Destroy(gameObject);
            }
        }
        // Drill's lava branch calls this and returns, so every drill on lava ends here.
        if (getName().Contains("Lava"))
        {
            PlayerController.instance.explosion.Explode();
            Destroy(gameObject);
        }
    }

    void OnParticleCollision(GameObject other)
    {
        if(other.name == "Meteor")
        {
            // The meteor hit range moves to this cell and switches on, and then the cell takes the
            // meteor force.
            GameObject meteorHit = GameController.instance.GetComponent<Disasters>().meteorHitRange;
            meteorHit.transform.position = transform.position;
            meteorHit.SetActive(true);
            Drill(291195, true);
        }
    }

    public string getName()
    {
        return mRenderer.material.name;
    }

    public void setDurability(float d)
    {
        durability = d;
    }

    public float getDurability()
    {
        return durability;
    }
}
