/*
 * Spawns the level content around the player. It places one platform per road from weighted pools,
 * and drops enemies, obstructions, items, stars and misc pieces at lane positions offset in z from
 * the player's distance. Spawners take a matching object from a cache list before instantiating a
 * prefab, and everything is parented under plfHolder in local space. StartGame schedules the
 * repeating behind-enemy check and the random combos, which play waves from the
 * ConfigPlatformCombo tables loaded in Start. Update and each generator cancel pending invokes
 * once the player is dead, and ResetToBeginning hides the platforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class RandomGeneratePlatform : MonoBehaviour
{
    /// <summary>
    /// Platform pools per area; Awake fills an empty village or jungle list from the children of
    /// villagePlfs or junglePlfs. PutPlatformToScene uses the village list when area is 1, the
    /// jungle list for any other area, and the tutorial list while the tutorial is on.
    /// </summary>
    public List<GameObject> platformsVillage = new List<GameObject>();
    public List<GameObject> platformsJungle = new List<GameObject>();
    public List<GameObject> platformsTutorial = new List<GameObject>();
    public Transform villagePlfs;
    public Transform junglePlfs;

    [HideInInspector]
    public List<GameObject> obstructionCache = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> enemyCache = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> starCache = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> itemCache = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> miscCache = new List<GameObject>();
    /// <summary>
    /// The prefab arrays are indexed by the int value of the type being spawned, so their order
    /// must match ObstructionType, EnemyType and MiscType.
    /// </summary>
    [HideInInspector]
    public GameObject[] obstructionsPrf;
    public GameObject[] enemyPrf;
    [HideInInspector]
    public GameObject[] miscPrf;
    [HideInInspector]
    public GameObject item;
    [HideInInspector]
    public GameObject stars;
    /// <summary>
    /// Lane positions in plfHolder's local space; spawners copy one and replace only its z. Combos
    /// index allPos by slot number, and ComeFromBehind warnings use the index within upGeneratePos.
    /// </summary>
    public List<Vector3> upGeneratePos;
    public List<Vector3> downGeneratePos;
    public List<Vector3> sideGeneratePos;
    public List<Vector3> allPos;
    public List<ConfigPlatformCombo> combos = new List<ConfigPlatformCombo>();

    public static RandomGeneratePlatform instance;

    /// <summary>
    /// Enum names used to sort each combo entry's type string into an enemy, an obstruction or a
    /// misc piece.
    /// </summary>
    private List<string> eType = new List<string>(Enum.GetNames(typeof(EnemyType)));
    private List<string> oType = new List<string>(Enum.GetNames(typeof(ObstructionType)));
    private List<string> mType = new List<string>(Enum.GetNames(typeof(MiscType)));

    public GameObject plfHolder;
    public int numOfCombo = 0;

    /// <summary>
    /// Distances at which the last candy and the last other item were spawned; GenerateItem
    /// compares the current distance against them.
    /// </summary>
    private float preInstanceCandy = 0f;
    private float preInstanceItem;
    /// <summary>
    /// Delay in seconds before the next combo, redrawn each time one starts.
    /// </summary>
    private float timeNextCombo;

    private void Awake()
    {
        instance = this;
        
        if(platformsVillage.Count <= 0)
        {
            foreach (Transform plf in villagePlfs)
            {
                platformsVillage.Add(plf.gameObject);
            }
        }

        if (platformsJungle.Count <= 0)
        {
            foreach (Transform plf in junglePlfs)
            {
                platformsJungle.Add(plf.gameObject);
            }
        }
    }
    private void Start()
    {
        // The combo tables are Configs/PlatformsCombo/Combo1, Combo2 ... up to the first missing one.
        for (int i = 1; ; i++)
        {
            ConfigPlatformCombo combo = new ConfigPlatformCombo();
            combo.Init(i);
            if (combo.isNull)
                break;
            combos.Add(combo);
        }
        // numOfCombo is the number of loaded tables and the upper bound for RandomGenerateCombo's
        // pick.
        numOfCombo = combos.Count;
    }

    /// <summary>
    /// The player's travelled distance. Spawners multiply it by 10, the factor PlayerStats divides
    /// z by, before adding their spawn offsets.
    /// </summary>
    private float distance
    {
        get { return PlayerControl.instance.directMove.distance; }
    }

    /// <summary>
    /// Picks one available platform suited to the road, moves it onto the road's position and marks
    /// it taken. If there is no candidate, nothing moves and road.curPlf keeps its old value.
    /// </summary>
    public void PutPlatformToScene(Vector3 pos, RoadController road, bool isPutStartPlatform = false)
    {
        int area = GameController.instance.area;

        List<GameObject> platforms = area == 1 ? platformsVillage : platformsJungle;
        List<GameObject> rdPlatform = new List<GameObject>();

        GameObject plfInstantiate = null;

        if (!GameController.instance.isTutorialOn)
        {
            // A cross road takes only cross platforms, a connect road only connect platforms, and
            // any other road only platforms that are neither. Every candidate must be available
            // and carry a PlatformComp.
            if (road.isCrossRoad == true)
            {
                foreach (var plf in platforms)
                {
                    if (plf.GetComponent<PlatformComp>() != null)
                    {
                        if (plf.GetComponent<PlatformComp>().isCrossPlatform == true && plf.GetComponent<PlatformComp>().isAvalable == true)
                        {
                            rdPlatform.Add(plf);
                        }
                    }
                }
            }
            else if (road.isConnectRoad == true)
            {
                foreach (var plf in platforms)
                {
                    if (plf.GetComponent<PlatformComp>() != null)
                    {
                        if (plf.GetComponent<PlatformComp>().isConnectPlatform == true && plf.GetComponent<PlatformComp>().isAvalable == true)
                        {
                            rdPlatform.Add(plf);
                        }
                    }
                }
            }
            else
            {
                foreach (var plf in platforms)
                {
                    if (plf.GetComponent<PlatformComp>() != null)
                    {
                        if (plf.GetComponent<PlatformComp>().isAvalable == true && plf.GetComponent<PlatformComp>().isCrossPlatform == false && plf.GetComponent<PlatformComp>().isConnectPlatform == false)
                        {
                            rdPlatform.Add(plf);
                        }
                    }
                }
            }
        }
        else
        {
            // The tutorial ignores area and road kind and draws from the tutorial list.
            foreach (var plf in platformsTutorial)
            {
                if (plf != null && plf.GetComponent<PlatformComp>() != null)
                {
                    if (plf.GetComponent<PlatformComp>().isAvalable == true)
                    {
                        rdPlatform.Add(plf);
                    }
                }
            }
        }

        if (rdPlatform.Count > 0)
        {
            // Sum-Up All Rate Of List
            float sumUp = 0;
            float min = 0;

            // Integer draw from 0 to 99; each candidate owns a band of width rate*100/sumUp, with
            // the bands stacked from 0.
            int randomPercentage = UnityEngine.Random.Range(0, 100);
            // Sum-Up Rate
            float averagePoint = 0;
            PlatformComp pickedPlatform = null;

            foreach (var plf in rdPlatform)
            {
                sumUp += plf.GetComponent<PlatformComp>().rate;
            }

            // With rates 10, 30 and 60, sumUp is 100 and the bands are [0,10), [10,40) and
            // [40,100), so a draw of 25 picks the second. The last candidate also wins when no
            // earlier band matched, which covers float rounding at the top of the range.
            for (int j = 0; j < rdPlatform.Count; j++)
            {
                PlatformComp plf = rdPlatform[j].GetComponent<PlatformComp>();

                // If every rate sums to 0, this divides by zero and no band matches; the last
                // candidate then takes the draw, so a road with a candidate always gets a platform.
                float percent = (plf.rate * 100) / sumUp;

                float upperBound = min + percent;

                if (j == rdPlatform.Count - 1 || randomPercentage >= min && randomPercentage < upperBound)
                {
                    // The picked platform loses 5 of its rate and every other candidate gains 5
                    // divided by the candidate count, making a repeat less likely. In the example
                    // above the second platform drops to 25 and the others rise by 5/3 each, to
                    // about 11.67 and 61.67.
                    plf.rate -= 5;

                    averagePoint = 5;

                    pickedPlatform = plf;

                    break;
                }

                min += percent;
            }

            // The tutorial always places its first available platform, so tutorial platforms come
            // out in list order; the weighted draw above still changes rates.
            if (GameController.instance.isTutorialOn)
                pickedPlatform = rdPlatform[0].GetComponent<PlatformComp>();

            if (pickedPlatform != null)
            {
                float rewardRate = averagePoint / rdPlatform.Count;

                foreach (var other in rdPlatform)
                {
                    if (other != pickedPlatform.gameObject)
                    {
                        other.GetComponent<PlatformComp>().rate += rewardRate ;
                    }
                }

                if (GameController.instance.isTutorialOn)
                    randomPercentage = 0;

                plfInstantiate = pickedPlatform.gameObject;
                // Platforms are scene objects moved into place, not copies. Setting isAvalable to
                // false keeps this one out of later draws until it is marked available again.
                if (!plfInstantiate.activeSelf)
                    plfInstantiate.SetActive(true);
                plfInstantiate.transform.SetParent(plfHolder.transform);
                plfInstantiate.transform.position = road.transform.position;
                road.curPlf = plfInstantiate;
                pickedPlatform.isAvalable = false;
            }
        }
    }

    public void ResetToBeginning()
    {
        // A run left alive (exit from the pause menu) ends its combos here; StartGame schedules them again.
        CancelInvoke("RandomGenerateCombo");
        foreach (GameObject plf in platformsJungle)
        {
            plf.SetActive(false);
        }

        foreach (GameObject plf in platformsVillage)
        {
            plf.SetActive(false);
        }
    }

    public void StartGame()
    {
        // The behind-enemy check first runs after one interval, not at once, and then repeats at
        // that interval.
        InvokeRepeating("GenerateEnemy", ConfigGameplay.instance.timeRandomBehindEnemy, ConfigGameplay.instance.timeRandomBehindEnemy);
        // The first combo comes after the same 5 to 10 whole seconds that RandomGenerateCombo puts
        // between the later ones.
        timeNextCombo = UnityEngine.Random.Range(5, 11);
        InvokeRepeating("RandomGenerateCombo", timeNextCombo, timeNextCombo);
    }

    /// <summary>
    /// Starts one random combo, then replaces its own repeating invoke with a new one at a fresh
    /// delay, so the gap between combos is redrawn every time. Random.Range with ints excludes the
    /// maximum, which gives combos 1 to numOfCombo here and 5 to 10 seconds below.
    /// </summary>
    private void RandomGenerateCombo()
    {
        int comboNumberRandom = UnityEngine.Random.Range(1, numOfCombo + 1);
        StartCoroutine(GeneratePlatformCombo(comboNumberRandom));
        CancelInvoke("RandomGenerateCombo");

        timeNextCombo = UnityEngine.Random.Range(5, 11);
        InvokeRepeating("RandomGenerateCombo", timeNextCombo, timeNextCombo);
    }

    private void Update()
    {
        // Once the player is dead both schedules stop, and only StartGame sets them up again.
        if(!PlayerStats.instance.isAlive)
        {
            CancelInvoke("GenerateEnemy");
            CancelInvoke("RandomGenerateCombo");
        }
    }
    /// <summary>
    /// Plays the combo with this number (counted from 1) as a coroutine, one wave at a time. All
    /// pieces of a wave spawn in the same frame, and the next wave waits a time derived from the
    /// wave's spacing.
    /// </summary>
    public IEnumerator GeneratePlatformCombo(int combo)
    {
        ConfigPlatformCombo comboData = combos[combo - 1];

        for (int i = 0; i < comboData.totalWave; i++)
        {
            ConfigWaveEachCombo waveData = comboData.waves[i];
            // Converts wave spacing to seconds at the speed sampled when the wave starts:
            // distanceNextWave 20 at speed 100 gives 20*10/100 = 2 seconds. A speed change during
            // the wait does not shorten it.
            float timeNextWave = waveData.distanceNextWave * 10 / PlayerControl.instance.directMove.speed;

            for (int j = 0; j < waveData.totalPlatform; j++)
            {
                Vector3 pos = Vector3.zero;
                string type = waveData.typesEach[j];
                int posIndex = 0;
                // The type name is tested against all three enums separately, so a name found in
                // none of them spawns nothing. slot[j] picks the lane from allPos; only its x and
                // y matter, since every spawner rewrites z.
                if (eType.Contains(type))   //EnemyType
                {
                    EnemyType tp = CSVReader.ParseEnum<EnemyType>(type);
                    posIndex = waveData.slot[j];
                    pos = allPos[posIndex];

                    GenerateEnemy(tp, pos);
                }

                if (oType.Contains(type))   //Obstructiontype
                {
                    ObstructionType ot = CSVReader.ParseEnum<ObstructionType>(type);
                    posIndex = waveData.slot[j];
                    pos = allPos[posIndex];

                    GenerateObstruction(ot, pos);
                }

                if (mType.Contains(type))   //MiscType
                {
                    MiscType mt = CSVReader.ParseEnum<MiscType>(type);
                    posIndex = waveData.slot[j];
                    pos = allPos[posIndex];

                    GenerateMics(mt, pos);
                }
            }

            // The wait also follows the last wave, so the coroutine ends one gap after its final
            // spawn.
            yield return new WaitForSeconds(timeNextWave);
        }
    }

    /// <summary>
    /// Marks a record distance with a flag loaded from Resources, placed at z = dist*10 and x = -17
    /// in plfHolder space; a dist of 0 or less places nothing. Each call loads and instantiates a
    /// new flag rather than taking one from a pool.
    /// </summary>
    public void GenerateHighestDistance(float dist)
    {
        if (dist > 0)
        {
            GameObject highestFlag = InstancePrefap(Resources.Load("Prefaps/HighScore") as GameObject);
            highestFlag.transform.SetParent(plfHolder.transform);
            Vector3 temPos = Vector3.zero;

            temPos.z = dist * 10;
            temPos.x = -17;
            highestFlag.transform.localPosition = temPos;
        }
    }


    /// <summary>
    /// A candy spawns on every call where distance has grown since the last candy. Another item
    /// spawns once distance is more than 250 past the last one: starting from 0, the first comes
    /// after 250, and if that one spawned at 260 the next comes after 510.
    /// </summary>
    public void GenerateItem()
    {
        ItemType type;
        List<Vector3> positions = allPos;
        Vector3 pos = Vector3.zero;
        float posZ = 0f;
        int rdPosIndex = 0;

        if (distance > preInstanceCandy)
        {
            GameObject itemIns = null;
            // Reuses the first cached item if there is one, otherwise instantiates the item
            // prefab; InitItem then sets which type the object shows.
            if (itemCache.Count > 0)
            {
                itemIns = itemCache[0];
                itemCache.Remove(itemIns);
            }
            else
            {
                itemIns = InstancePrefap(item);
            }

            itemIns.SetActive(true);

            type = ItemType.Candy;

            rdPosIndex = UnityEngine.Random.Range(0, positions.Count);
            pos = positions[rdPosIndex];

            // Placed 600 to 799 units ahead of distance*10, in a random allPos lane.
            posZ = distance * 10 + UnityEngine.Random.Range(600, 800);
            itemIns.transform.SetParent(plfHolder.transform);
            pos.z = posZ;
            itemIns.transform.localPosition = pos;

            itemIns.GetComponent<ItemComp>().InitItem(type);

            preInstanceCandy = distance;
        }

        if (distance > preInstanceItem + 250)
        {
            GameObject itemIns = null;
            if (itemCache.Count > 0)
            {
                itemIns = itemCache[0];
                itemCache.Remove(itemIns);
            }
            else
            {
                itemIns = InstancePrefap(item);
            }

            itemIns.SetActive(true);
            type = (ItemType)UnityEngine.Random.Range(0, itemIns.GetComponent<ItemComp>().items.childCount - 1);
            rdPosIndex = UnityEngine.Random.Range(0, positions.Count);
            pos = positions[rdPosIndex];

            posZ = distance * 10 + UnityEngine.Random.Range(600, 800);
            itemIns.transform.SetParent(plfHolder.transform);
            pos.z = posZ;
            itemIns.transform.localPosition = pos;

            itemIns.GetComponent<ItemComp>().InitItem(type);
            preInstanceItem = distance;
        }
    }


    /// <summary>
    /// Spawns a misc piece of the given type in pos's lane, 400 to 409 units ahead. It reuses the
    /// first cached piece of that type, otherwise it instantiates miscPrf at the type's index.
    /// </summary>
    public void GenerateMics(MiscType type, Vector3 pos)
    {
        GameObject miscIns = null;

        foreach (var misc_ in miscCache)
        {
            if (misc_.GetComponent<MiscPlatformComp>().type == type)
            {
                miscIns = misc_;
                // Break follows Remove at once, because continuing a foreach after the list has
                // changed would throw.
                miscCache.Remove(misc_);
                break;
            }
        }

        if (miscIns == null)
        {
            miscIns = InstancePrefap(miscPrf[(int)type]);
        }

        miscIns.SetActive(true);

        float posZ = distance * 10 + UnityEngine.Random.Range(400, 410);

        miscIns.transform.SetParent(plfHolder.transform);
        pos.z = posZ;
        miscIns.transform.localPosition = pos;
    }

    /// <summary>
    /// Picks a random misc type from 0 to miscPrf.Length-1 and a random allPos lane, always 700
    /// units ahead.
    /// </summary>
    public void GenerateMics()
    {
        MiscType type;
        GameObject miscIns = null;

        List<Vector3> positions = allPos;

        type = (MiscType)UnityEngine.Random.Range(0, miscPrf.Length);

        Vector3 pos = Vector3.zero;

        foreach (var misc_ in miscCache)
        {
            if (misc_.GetComponent<MiscPlatformComp>().type == type)
            {
                miscIns = misc_;
                miscCache.Remove(misc_);
                break;
            }
        }

        if (miscIns == null)
        {
            miscIns = InstancePrefap(miscPrf[(int)type]);
        }

        miscIns.SetActive(true);

        int rdPosIndex = UnityEngine.Random.Range(0, positions.Count);
        pos = positions[rdPosIndex];

        float posZ = distance * 10 + 700;

        miscIns.transform.SetParent(plfHolder.transform);
        pos.z = posZ;
        miscIns.transform.localPosition = pos;
    }

    /// <summary>
    /// Places the given obstruction type in pos's lane, 350 units ahead; the three cases differ
    /// only in the type they match. A type outside FlowerGate, ChocoFence and SunFlower spawns
    /// nothing.
    /// </summary>
    public void GenerateObstruction(ObstructionType type, Vector3 pos)
    {
        GameObject obstructionIns = null;
        float posZ = 0;

        switch (type)
        {
            case ObstructionType.FlowerGate:

                foreach (var obstruction in obstructionCache)
                {
                    if (obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if(obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                posZ = distance * 10 + 350;
                obstructionIns.transform.parent = plfHolder.transform;
                pos.z = posZ;
                obstructionIns.transform.localPosition = pos;
                obstructionIns.SetActive(true);
                break;

            case ObstructionType.ChocoFence:

                foreach (var obstruction in obstructionCache)
                {
                    if (obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if (obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                posZ = distance * 10 + 350;
                obstructionIns.transform.parent = plfHolder.transform;
                pos.z = posZ;
                obstructionIns.transform.localPosition = pos;
                obstructionIns.SetActive(true);
                break;
            case ObstructionType.SunFlower:
                foreach (var obstruction in obstructionCache)
                {
                    if (obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if (obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                posZ = distance * 10 + 350;
                obstructionIns.transform.parent = plfHolder.transform;
                pos.z = posZ;
                obstructionIns.transform.localPosition = pos;
                obstructionIns.SetActive(true);

                break;
        }

        // CancelInvoke with no name stops every pending invoke on this component once the player
        // is dead, including combos and behind-enemy checks.
        if (PlayerControl.instance.directMove.isAlive == false)
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Picks a random obstruction type and a lane from downGeneratePos, 600 to 799 units ahead.
    /// </summary>
    public void GenerateObstruction()
    {
        ObstructionType type;
        GameObject obstructionIns = null;
        type = (ObstructionType)UnityEngine.Random.Range(0, obstructionsPrf.Length);

        switch (type)
        {
            case ObstructionType.FlowerGate:
                foreach(var obstruction in obstructionCache)
                {
                    if(obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if(obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                float flowerPosZ = distance * 10 + UnityEngine.Random.Range(600, 800);
                obstructionIns.transform.parent = plfHolder.transform;
                int fRdPosIndex = UnityEngine.Random.Range(0, downGeneratePos.Count);
                Vector3 fPos = downGeneratePos[fRdPosIndex];
                fPos.z = flowerPosZ;
                obstructionIns.transform.localPosition = fPos;
                obstructionIns.SetActive(true);
                break;

            case ObstructionType.ChocoFence:
                foreach (var obstruction in obstructionCache)
                {
                    if (obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if (obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                float chocoPosZ = distance * 10 + UnityEngine.Random.Range(600, 800);
                obstructionIns.transform.parent = plfHolder.transform;
                int cRdPosIndex = UnityEngine.Random.Range(0, downGeneratePos.Count);
                Vector3 cPos = downGeneratePos[cRdPosIndex];
                cPos.z = chocoPosZ;
                obstructionIns.transform.localPosition = cPos;

                obstructionIns.SetActive(true);
                break;
            case ObstructionType.SunFlower:
                foreach (var obstruction in obstructionCache)
                {
                    if (obstruction.GetComponent<ObstructionComp>().type == type)
                    {
                        obstructionIns = obstruction;
                        obstructionCache.Remove(obstruction);
                        break;
                    }
                }

                if (obstructionIns == null)
                    obstructionIns = InstancePrefap(obstructionsPrf[(int)type]);

                float sunPosZ = distance * 10 + UnityEngine.Random.Range(600, 800);
                int sRdPosIndex = UnityEngine.Random.Range(0, downGeneratePos.Count);
                Vector3 sPos = downGeneratePos[sRdPosIndex];
                obstructionIns.transform.parent = plfHolder.transform;
                sPos.z = sunPosZ;
                obstructionIns.transform.localPosition = sPos;
                obstructionIns.SetActive(true);
                break;
        }

        if (PlayerControl.instance.directMove.isAlive == false)
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Spawns an enemy of the given type in pos's lane. It reuses the first cached enemy of that
    /// type, otherwise it instantiates enemyPrf at the type's index.
    /// </summary>
    public void GenerateEnemy(EnemyType type, Vector3 pos)
    {
        GameObject enemyIns = null;
        float posZ = 0;

        foreach(var enemy in enemyCache)
        {
            if(enemy.GetComponent<EnemyControl>().type == type)
            {
                enemyIns = enemy;
                enemyCache.Remove(enemy);
                break;
            }
        }

        if (enemyIns == null)
        {
            enemyIns = InstancePrefap(enemyPrf[(int)type]);
        }

        switch (type)
        {
            case EnemyType.Bird:

                posZ = distance * 10 + 350;
                enemyIns.transform.parent = plfHolder.transform;
                pos.z = posZ;
                enemyIns.transform.localPosition = pos;
                enemyIns.SetActive(true);
                break;

            case EnemyType.ComeFromBehind:

                // ComeFromBehind starts behind the player by oriSpeed*5.5, so an oriSpeed of 75
                // puts it 412.5 units back. Each one also increments PlayerControl's multiplier.
                float spawnDistance = PlayerControl.instance.directMove.oriSpeed * 5.5f;

                PlayerControl.instance.multiplier++;

                posZ = distance * 10- spawnDistance;

                enemyIns.transform.parent = plfHolder.transform;

                // The warning shows at pos's index in upGeneratePos. The whole vector is compared,
                // z included, and a pos not found in that list falls back to index 0.
                int rdPoint =0;
                for (int i =0; i <upGeneratePos.Count; i++)
                {
                    if(pos == upGeneratePos[i])
                    {
                        rdPoint = i;
                        break;
                    }
                }

                StartCoroutine(MainMenu.instance.WarningAppear(rdPoint));

                pos.z = posZ;
                enemyIns.transform.localPosition = pos;
                enemyIns.SetActive(true);
                break;

            case EnemyType.BubbleCar:
            case EnemyType.PumpkinWagon:
                posZ = distance * 10 + 350;
                enemyIns.transform.parent = plfHolder.transform;
                // Cars and wagons are turned to -180 about y, marked as not crossing the road, and
                // placed 350 units ahead.
                enemyIns.GetComponent<EnemyControl>().isCrossRoad = false;

                enemyIns.transform.localEulerAngles = new Vector3(0, -180, 0);
                pos.z = posZ;
                enemyIns.transform.localPosition = pos;
                enemyIns.SetActive(true);
                break;
            }

            if (PlayerControl.instance.directMove.isAlive == false)
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Invoked repeatedly after StartGame. Each call rolls whether a behind-enemy appears, and in
    /// the tutorial one always does.
    /// </summary>
    public void GenerateEnemy()
    {
        float rate = ConfigGameplay.instance.curRateBehindEnemy; //1 = 1%
        float randomRate = UnityEngine.Random.Range(0, 100);

        bool isValid = false;
        // randomRate is a whole number from 0 to 99 and the test is inclusive, so a rate of 30
        // passes on 31 of 100 draws, and a rate of 0 still passes on a draw of 0.
        if ((randomRate >= 0 && randomRate <= rate))
        {
            isValid = true;
        }

        if(GameController.instance.isTutorialOn)
        {
            isValid = true;
        }

        if (isValid)
        {
            EnemyType type;
            GameObject enemyIns = null;

            int rdPosIndex = 0;
            float posZ = 0;
            Vector3 pos = Vector3.zero;

            type = (EnemyType)UnityEngine.Random.Range(0, enemyPrf.Length);

            type = EnemyType.ComeFromBehind;

            foreach(var enemy in enemyCache)
            {
                if(enemy.GetComponent<EnemyControl>().type == type)
                {
                    enemyIns = enemy;
                    enemyCache.Remove(enemy);
                    break;
                }
            }

            if (enemyIns == null)
                enemyIns = InstancePrefap(enemyPrf[(int)type]);

            switch (type)
            {
                case EnemyType.Bird:

                    posZ = distance * 10 + UnityEngine.Random.Range(600, 800);
                    enemyIns.transform.parent = plfHolder.transform;
                    rdPosIndex = UnityEngine.Random.Range(0, upGeneratePos.Count);
                    pos = upGeneratePos[rdPosIndex];
                    pos.z = posZ;
                    enemyIns.transform.localPosition = pos;
                    enemyIns.SetActive(true);
                    break;
                case EnemyType.ComeFromBehind:
                    PlayerControl.instance.multiplier++;

                    float spawnDistance = PlayerControl.instance.directMove.oriSpeed * 5.5f;

                    posZ = distance * 10- spawnDistance;
                    
                    enemyIns.transform.parent = plfHolder.transform;
                    rdPosIndex = UnityEngine.Random.Range(0, upGeneratePos.Count);

                    // The tutorial always uses index 1 of upGeneratePos, so that list needs at
                    // least two entries.
                    if (GameController.instance.isTutorialOn)
                        rdPosIndex = 1;

                    pos = upGeneratePos[rdPosIndex];

                    // The search finds the lane just chosen, so rdPoint equals rdPosIndex unless
                    // two lanes hold the same vector.
                    int rdPoint = 0;
                    for (int i = 0; i < upGeneratePos.Count; i++)
                    {
                        if (pos == upGeneratePos[i])
                        {
                            rdPoint = i;
                            break;
                        }
                    }

                    StartCoroutine(MainMenu.instance.WarningAppear(rdPoint));
                    pos.z = posZ;
                    enemyIns.transform.localPosition = pos;
                    enemyIns.SetActive(true);
                    break;

                case EnemyType.BubbleCar:
                case EnemyType.PumpkinWagon:
                    posZ = distance * 10 + 700;

                    enemyIns.transform.parent = plfHolder.transform;

                    bool comesDownLane = UnityEngine.Random.Range(0, 100) > 50 ? true : false;
                    int sideRoll = UnityEngine.Random.Range(0, 100);

                    comesDownLane = true;
                    if (!comesDownLane)  // side
                    {
                        enemyIns.GetComponent<EnemyControl>().isCrossRoad = true;

                        if(sideRoll < 50)
                        {
                            enemyIns.transform.localEulerAngles = new Vector3(0, 90, 0);
                            pos = new Vector3(sideGeneratePos[0].x, sideGeneratePos[0].y, posZ);
                        }
                        else
                        {
                            enemyIns.transform.localEulerAngles = new Vector3(0, -90, 0);
                            pos = new Vector3(sideGeneratePos[1].x, sideGeneratePos[1].y, posZ);
                        }
                    }
                    else  // up
                    {
                        // Down-lane spawn: turned to -180 about y, not crossing, in a random
                        // downGeneratePos lane 700 units ahead.
                        enemyIns.GetComponent<EnemyControl>().isCrossRoad = false;

                        rdPosIndex = UnityEngine.Random.Range(0, downGeneratePos.Count);
                        enemyIns.transform.localEulerAngles = new Vector3(0, -180, 0);
                        pos = downGeneratePos[rdPosIndex];

                    }

                    pos.z = posZ;
                    enemyIns.transform.localPosition = pos;
                    enemyIns.SetActive(true);
                    break;
            }
        }

        if (PlayerControl.instance.directMove.isAlive == false)
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Spawns a star group in a random upGeneratePos lane, 500 to 799 units ahead, reusing the
    /// first cached group if there is one.
    /// </summary>
    public void GenerateStar()
    {
			GameObject starins = null;
			
			if (starCache.Count > 0)
			{
				starins = starCache[0];
				starCache.Remove(starins);
            }
            else
            {
                starins = InstancePrefap(stars);
            }



        starins.SetActive(true);

        // Every child is switched on again, so a reused group shows all its stars even if some
        // were turned off while it was last in play.
        foreach (Transform star in starins.transform)
        {
            star.gameObject.SetActive(true);
        }

        int rdPosIndex = UnityEngine.Random.Range(0, upGeneratePos.Count);
        Vector3 pos = upGeneratePos[rdPosIndex];


        float posZ = distance * 10 + UnityEngine.Random.Range(500, 800);

        starins.transform.SetParent(plfHolder.transform);
        pos.z = posZ;
        starins.transform.localPosition = pos;


            if (PlayerControl.instance.directMove.isAlive == false)
            {
                CancelInvoke();
            }
    }

    /// <summary>
    /// Works like GenerateStar, but uses pos's lane and a fixed 350 units ahead.
    /// </summary>
    public void GenerateStar(Vector3 pos)
    {
        GameObject starins = null;

        if (starCache.Count > 0)
        {
            starins = starCache[0];
            starCache.Remove(starins);
        }
        else
        {
            starins = InstancePrefap(stars);
        }

        starins.SetActive(true);

        foreach (Transform star in starins.transform)
        {
            star.gameObject.SetActive(true);
        }

        float posZ = distance * 10 + 350;

        starins.transform.SetParent(plfHolder.transform);
        pos.z = posZ;
        starins.transform.localPosition = pos;

        if (PlayerControl.instance.directMove.isAlive == false)
        {
            CancelInvoke();
        }
    }



    /// <summary>
    /// Clones a prefab and gives the copy the prefab's own name, dropping the "(Clone)" suffix that
    /// Instantiate adds.
    /// </summary>
    private GameObject InstancePrefap(GameObject prf)
    {
        GameObject ob = Instantiate(prf);
        ob.name = prf.name;
        
        return ob;
    }
}
