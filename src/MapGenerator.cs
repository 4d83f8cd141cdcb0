using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Builds the world in horizontal chunks of depthInterval rows, one cell object per grid position,
/// with minerals chosen by a seeded random.
/// </summary>
public class MapGenerator : MonoBehaviour {
    
    public const int NEIGHBOR_RADIUS = 5;
    public int MAX_WORLD_Y = 1000;
    public int WORLD_SIZE_X = 20;
    /// <summary>
    /// Cell values: -1 mined, 0 empty or lava, a positive value is a mineral ID.
    /// </summary>
    public int[,] world;
    private Transform[,] worldTransforms;
    private Transform worldHolder;

    public string seed;
    public bool useRandomSeed;

    [SerializeField] private int depthInterval;
    [SerializeField] private List<int> depths;
    [SerializeField] private List<int> generatedChunks;
    [SerializeField] public int[] mineralCount;

    public bool generateLava = true;
    public bool ready;

    private GameObject prefab; // Identify a structure of the map
    
    /// <summary>
    /// Genarate the map with the dimension (x,y) already amount to chunckes
    /// </summary>
    public void GenerateWholeMap()
    {
        StartCoroutine(GenerateWholeMapByChunk());
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.End))
        {
            GenerateWholeMap();
        }
    }

    IEnumerator GenerateWholeMapByChunk()
    {
        // Each pass adds one chunk after the newest, then repeats every 0.25 s until every depth
        // has one. GenerateMap must already have added chunk 0.
        if (generatedChunks.Count < depths.Count)
        {
            GenerateChunk(generatedChunks[generatedChunks.Count - 1] + 1);

            yield return new WaitForSeconds(.25f);

            StartCoroutine(GenerateWholeMapByChunk());
        }
    }

    public void GenerateMap()
    {
        Setup();
        GenerateChunk(0);
    }

    public void Setup()
    {
        // Setup dependence
        prefab = Resources.Load("Procedural/Prefabs/Mineral") as GameObject;

        //Setup Seed
        if(PlayerPrefs.HasKey("Seed"))
        {
            seed = PlayerPrefs.GetString("Seed");
        }
        if (seed == string.Empty)
        {
            seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
            // Kept as a typed seed is, so a loaded game gets this world back.
            PlayerPrefs.SetString("Seed", seed);
        }

        // Setup Data Structure
        depthInterval = MAX_WORLD_Y / 200;
        depths = new List<int>();
        worldTransforms = new Transform[WORLD_SIZE_X, MAX_WORLD_Y];
        world = new int[WORLD_SIZE_X, MAX_WORLD_Y]; // x,y
        generatedChunks = new List<int>();
        // Indexed by mineral ID, so every ID must be below the database's mineral count.
        mineralCount = new int[MineralDB.instance.getAllMinerals().Count];

        // The inclusive bound adds a final depth equal to MAX_WORLD_Y; with 1000 and interval 5
        // this gives 0, 5, …, 1000 (201 entries).
        for (int i = 0; i <= MAX_WORLD_Y / depthInterval; i++)
        {
            depths.Add( depthInterval * i);
        }

        if (GameObject.Find("World"))
        {
            worldHolder = GameObject.Find("World").transform;
        }
        else
        {
            worldHolder = (new GameObject("World")).transform;
        }
    }

    /// <summary>
    /// Generates a chunk of the map with dimension (x, repeatDepthCount) where y follows depths
    /// </summary>
    /// <param name="depth">Chosen depth the map chunck will follow for y dimentio</param>
    public void GenerateChunk(int depth)
    {
        // Kept false during the build so CameraMovement.CheckDepth cannot start another chunk
        // midway.
        ready = false;

        // Recorded first; CheckChunk and GenerateWholeMapByChunk read the last entry to find the
        // next chunk.
        generatedChunks.Add(depth);

        // Depth fraction sent to MineralDB: (depth+1)·10 / MAX_WORLD_Y; depth 4 at 1000 gives
        // 0.05.
        float percent = (float)((depth + 1) * 10) / MAX_WORLD_Y;
        int y_min = depths[depth];

        int y_max;

        if( depth < depths.Count -1){
            y_max = depths[depth+1];
        }
        else{
            // The last depth has no successor, so y_max equals y_min and that chunk has no rows.
            y_max = depths[depths.Count-1];
        }

        // Order matters: cells must exist and world must be filled before materials are applied or
        // cells destroyed.
        DrawPrimitiveChunk(y_min, y_max, depth);
        SetupProceduralWorld(percent, y_min, y_max);
        DrawProceduralChunk(y_min, y_max);

        // Prices are recomputed after each chunk because mineralCount grows.
        UpdateSellingPrices();

        ready = true;
    }

    private void UpdateSellingPrices()
    {
        int totalMined = 0;
        // ID 0 is left out of both the total and the pricing.
        for (int i = 1; i < mineralCount.Length; i++)
        {
            totalMined += mineralCount[i];
        }

        for (int i = 1; i < mineralCount.Length; i++)
        {
            // Rarer minerals sell higher: price = 2.5·ID / share, so ID 4 at a 10% share gives
            // 100.
            float percent = (float)mineralCount[i] / totalMined;

            // A mineral with no cells counts as a 0.1% share, which caps its price at 2500·ID; so
            // does every mineral when no cell is counted at all (0/0).
            if(percent <= 0 || float.IsNaN(percent))
            {
                percent = .001f;
            }
            
            int newPrice = Mathf.RoundToInt((1 / percent) * (2.5f * i));
            MineralDB.instance.getMineralInfoByID(i).setPrice(newPrice);
        }
    }

    void SpawnBackground(int y, Transform parent)
    {
        GameObject prefab = Resources.Load("Procedural/Prefabs/Background") as GameObject;
        // The background sits at x = 5 at the chunk's bottom row and is only added for even depth
        // indices.
        Vector3 position = new Vector3(5, -y, .5f);
        prefab = Instantiate(prefab, position, Quaternion.Euler(0, -90, 90)) as GameObject;
        prefab.transform.parent = parent;
    }
    
    /// <summary>
    /// This will instantiate the prefabs to shape the structure of the map
    /// </summary>
    public void DrawPrimitiveChunk(int min, int max, int depth)
    {
        GameObject cell;
        GameObject parent = new GameObject("Depth" + depth);
        // Cells are instantiated at world positions and then parented, which keeps their world
        // position, so this offset does not move them.
        parent.transform.position = new Vector3(0, -depth * 5, 0);
        parent.tag = "Depth";
        parent.transform.parent = worldHolder.transform;

        Optimization.instance.addDepth(parent);

        if( depth == 0)
        {
            SpawnBackground(max, parent.transform);
        }
        else if(depth % 2 == 0)
        {
            SpawnBackground(max, parent.transform);
        }


        if (MineralDB.instance != null)
        {
            for (int x = 0; x < WORLD_SIZE_X; x++)
            {
                for (int y = min; y < max; y++)
                {
                    cell = Instantiate(prefab, getMineralPositionToWorld(x, y), Quaternion.identity) as GameObject;
                    cell.transform.parent = parent.transform;
                    // Kept so DrawProceduralChunk can restyle or destroy each cell.
                    worldTransforms[x, y] = cell.transform;
                }
            }
        }
    }

    /// <summary>
    /// string.GetHashCode changes from one run to the next on .NET, so a seed would not give the
    /// same world twice; this hash does.
    /// </summary>
    static int StableHash(string text)
    {
        int hash = 17;
        foreach (char c in text)
        {
            hash = hash * 31 + c;
        }
        return hash;
    }

    public Vector3 getMineralPositionToWorld(int x, int y)
    {
        // Column x goes to -WORLD_SIZE_X/2 + x + 0.5 (integer half) and row y to -y - 0.5; at
        // width 20, cell (0,0) is at (-9.5, -0.5).
        return new Vector3(-WORLD_SIZE_X / 2 + x + .5f, -y - .5f, 0);
    }

    public Vector2 getMineralPositionToArray(Vector3 pos)
    {
        // Inverse of getMineralPositionToWorld; callers truncate the result to int.
        return new Vector2(pos.x - .5f + WORLD_SIZE_X / 2, -(pos.y + .5f));
    }

    /// <summary>
    /// depth is a grid row, not a chunk index. When the row reaches the first row of the newest
    /// chunk, the next chunk is built; at interval 5 with newest chunk 3 (rows 15–19), row 15
    /// builds chunk 4.
    /// </summary>
    public void CheckChunk(int depth)
    {
        if(depth > 0)
        {
            int lastIndex = generatedChunks[generatedChunks.Count - 1] + 1;
            // The final depth index is never generated from here.
            if (lastIndex < depths.Count - 1)
            {
                if (depth >= Mathf.Floor(depths[lastIndex] - depthInterval))
                {
                    GenerateChunk(lastIndex);
                }
            }
        }
    }

    /// <summary>
    /// The is the algorithim that generates the world by denying or confirming a mineral at specific position
    /// </summary>
    /// <param name="percent"> Percentage that depict the current chunk depth</param>
    /// <param name="min">where it will start the minimum in the array</param>
    /// <param name="max">where it will stop in the array</param>
    public void SetupProceduralWorld(float percent, int min, int max)
    {
        // Seeding each chunk from the seed plus its first row makes a chunk's contents independent
        // of the order chunks are built.
        System.Random rnd = new System.Random(StableHash(seed + min));
        List<MineralInfo> mineralsByDepth = MineralDB.instance.getMineralByDepth(percent);
        int mineral;
        PlayerSave saveValues = PlayerSave.instance;

        Vector2 pos;

        if (PlayerPrefs.GetInt("Load") == 0)
        {
            for (int x = 0; x < WORLD_SIZE_X; x++)
            {
                for (int y = min; y < max; y++)
                {
                    pos = new Vector2(x, y);
                    mineral = 1;

                    // Rows 0–3 are always ID 1.
                    if (y > 3)
                    {
                        // Uniform pick among the minerals allowed at this depth; the list must not
                        // be empty.
                        int indexRnd = rnd.Next(0, mineralsByDepth.Count);
                        mineral = mineralsByDepth[indexRnd].getID();
                    }

                    world[x, y] = mineral;
                    mineralCount[mineral]++;
                }
            }
        }
        else
        {

            for (int x = 0; x < WORLD_SIZE_X; x++)
            {
                for (int y = min; y < max; y++)
                {
                    pos = new Vector2(x, y);
                    mineral = 1;

                    // A mined cell takes its draw too, so the cells after it get the same minerals
                    // as in a new world.
                    if (y > 3)
                    {
                        int indexRnd = rnd.Next(0, mineralsByDepth.Count);
                        mineral = mineralsByDepth[indexRnd].getID();
                    }

                    // Saved mined cells become -1 and are not counted toward prices.
                    if (saveValues.isMined(pos))
                    {
                        world[x, y] = -1;
                        saveValues.removeMined(pos);
                    }
                    else
                    {
                        world[x, y] = mineral;
                        mineralCount[mineral]++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Give the specific material to the prefabs that were instantiated to create the structure of the map
    /// </summary>
    /// <param name="min">where it will start the minimum in the array</param>
    /// <param name="max">where it will stop in the array</param>
    public void DrawProceduralChunk(int min, int max)
    {
        // Same seed as SetupProceduralWorld but a separate generator, so lava rolls do not shift
        // the mineral picks.
        System.Random rnd = new System.Random(StableHash(seed + min));
        
        for (int x = 0; x < WORLD_SIZE_X; x++)
        {
            for (int y = min; y < max; y++)
            {
                if (world[x, y] == -1)
                {
                    GameObject toRem = worldTransforms[x,y].gameObject;
                    worldTransforms[x, y] = null;
                    Destroy(toRem);
                }
                else if (world[x, y] == 0)
                {
                    int rndChance = rnd.Next(0, 100);
                    // About 20% of ID 0 cells become lava when generateLava is set; the rest are
                    // removed.
                    if (rndChance < 20 && generateLava)
                    {
                        MineralInfo mineral = MineralDB.instance.getMineralInfoByName("Lava");

                        worldTransforms[x, y].GetComponent<MeshRenderer>().material = mineral.getMaterial();
                        worldTransforms[x, y].GetComponent<Mineral>().setDurability(mineral.getDurability());
                    }
                    else
                    {
                        GameObject toRem = worldTransforms[x, y].gameObject;
                        worldTransforms[x, y] = null;
                        Destroy(toRem);
                    }
                    
                }
                else
                {
                    MineralInfo mineral = MineralDB.instance.getMineralInfoByID(world[x, y]);

                    worldTransforms[x, y].GetComponent<MeshRenderer>().material = mineral.getMaterial();
                    worldTransforms[x, y].GetComponent<Mineral>().setDurability(mineral.getDurability());
                }
            }
        }
    }
}
