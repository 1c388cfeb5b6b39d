/*
 * Decides, 0.1 s after each enable, whether this pickup appears and as what. Candy spawners roll
 * rateCandy and show one of five candy models; others roll rateItem, show one child under items
 * and tint the effect particles to match. A failed roll deactivates the object, and OnDisable
 * hides every candy and item child so the next enable starts blank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemComp : MonoBehaviour
{
    public ParticleSystem effect;
    public ItemType type;
    public bool isPlayerSkill;
    public bool isInScene;

    public GameObject item;
    public Transform items;

    public Transform candys;
    public bool isCandy;
    /// <summary>
    /// Index 1 to 5 of the candy shown, compared against the keys of PlayerControl's candyAndChar
    /// map.
    /// </summary>
    public int candy=1;
    /// <summary>
    /// Count of item kinds drawn from; indexes 0 to 8 are cast straight to ItemType.
    /// </summary>
    int numOfItem = 9;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        StartCoroutine(WaitForAwake());
        numOfItem = 9;
    }

    IEnumerator WaitForAwake()
    {
        yield return new WaitForSeconds(0.1f);

        if (isCandy)
        {
            float rateCandy = ConfigGameplay.instance.rateCandy;
            int radCandy = UnityEngine.Random.Range(0, 100);
            // Random.Range(0, 100) yields 0 to 99, so a rate of 25 shows candy on 25 of 100 rolls.
            if (radCandy >= 0 && radCandy < rateCandy)
            {
                InitItem(ItemType.Candy);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            float rateitem = ConfigGameplay.instance.rateItem;
            int radItem = UnityEngine.Random.Range(0, 100);
            if (rateitem >= 0 && radItem < rateitem)
            {
                // Player-skill spawners draw from 0 to 7, so index 8 never comes up for them;
                // while isOnMask is set, index 8 is rerolled for any spawner.
                int numOfRandItem = numOfItem;
                if (isPlayerSkill)
                {
                    numOfRandItem--;
                }

                int itemRand = UnityEngine.Random.Range(0, numOfRandItem);
                if (PlayerStats.instance.isOnMask)
                {
                    while (itemRand == 8)
                    {
                        itemRand = UnityEngine.Random.Range(0, numOfRandItem);
                    }
                }

                InitItem((ItemType)itemRand);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        if (candys != null)
        {
            foreach (Transform child in candys)
            {
                child.gameObject.SetActive(false);
            }
        }
        if (items != null)
        {
            foreach (Transform child in items)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    public void InitItem(ItemType type)
    {
        this.type = type;
        if (type == ItemType.Candy)
        {
            foreach (Transform child in candys)
            {
                child.gameObject.SetActive(false);
            }

            int candyIndex = Random.Range(1, 6);
            Dictionary<int, CharacterType> candyAndChar = PlayerControl.instance.candyAndChar;
            // Candy appears only while some character in candyAndChar is below level 1; once all
            // reach 1 the spawner deactivates. The roll 1 to 5 selects child index - 1 of candys,
            // e.g. 3 shows the third child.
            bool isNotEnough = false;
            foreach (KeyValuePair<int, CharacterType> entry in candyAndChar)
            {
                if (SGStorage.charactersLevel[entry.Value.ToString()] < 1)
                {
                    isNotEnough = true;
                }
            }
            if (isNotEnough)
            {
                foreach (KeyValuePair<int, CharacterType> entry in candyAndChar)
                {
                    if (entry.Key == candyIndex)
                    {
                        // If the rolled candy's character is already owned, the method rerolls by
                        // recursion; the check above guarantees an unowned one to end on.
                        if (SGStorage.charactersLevel[entry.Value.ToString()] >= 1)
                        {
                            InitItem(ItemType.Candy);
                            return;
                        }
                    }
                }

                candys.GetChild(candyIndex - 1).gameObject.SetActive(true);

                candy = candyIndex;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (Transform child in items)
            {
                child.gameObject.SetActive(false);
            }

            item.gameObject.SetActive(true);
            // The children of items must be ordered like ItemType, since the value is used as a
            // child index.
            items.GetChild((int)type).gameObject.SetActive(true);

            if (effect != null)
            {
                // Types not listed keep the default Color, with every component zero.
                Color col = new Color();
                switch (type)
                {
                    case ItemType.Magnet:
                        col = Color.red;
                        break;

                    case ItemType.BigStar:
                        col = Color.cyan;
                        break;

                    case ItemType.Boom:
                        col = Color.grey;
                        break;

                    case ItemType.DoubleStar:
                        col = Color.yellow;
                        break;

                    case ItemType.God:
                        col = Color.red;
                        break;

                    case ItemType.Mask:
                        col = Color.white;
                        break;

                    case ItemType.Shield:
                        col = Color.yellow;
                        break;

                    case ItemType.SkillCharge:
                        col = Color.green;
                        break;

                    case ItemType.SuperSpeed:
                        col = Color.yellow;
                        break;
                }

                effect.startColor = col;
                // Each direct child of the effect gets the same colour, applied to the first
                // ParticleSystem on it or below it.
                foreach (Transform t in effect.transform)
                {
                    t.GetComponentInChildren<ParticleSystem>().startColor = col;
                }
            }
        }
    }
}
