/*
 * Runs the player's character during a run. Each frame it moves the player forward and turns
 * SwipeControl's gesture flags into lane changes, fly-ups, slide-downs and skill use. It then
 * eases the mover, model height and tilt toward their targets. Pickups go through ItemEating,
 * which starts coroutines by name; each sets a timed flag lasting the per-level duration
 * LoadItemData builds from the item config. Awake reads character and skin CSVs, LoadPlayerData
 * picks the active model and its bonuses, and stored coins, candies, levels, skins and high score
 * are read and written through SGStorage. Dead leads to a revive dialog or CalcFinalScore, and
 * ResetToBeginning clears positions, counters and flags for the next run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerControl : MonoBehaviour 
{
	/// <summary>
	/// Scales the lane-change easing in Move: at full speed the mover covers 5 × deltaTime of the
	/// remaining gap per frame.
	/// </summary>
	private const float DODGE_SPEED = 5f;

	/// <summary>
	/// Character config keyed by character name, then by row key. LoadingPlayerData looks rows up
	/// by the character's level.
	/// </summary>
	public Dictionary<string, Dictionary<int, string>> characterData = new Dictionary<string, Dictionary<int,string>>(); 
	/// <summary>
	/// Number of characters Awake loads config and skins for, taken as CharacterType values 0 to
	/// charCount - 1.
	/// </summary>
	public int charCount = 7; 
	 
	public GameObject items; 
	public CharacterType cType = CharacterType.Merry; 
	public PlayerShadowComp shadow; 
	public GameObject mover; 
	public Animation modelAnim; 
	/// <summary>
	/// Reads and writes the stored candy counts. ItemEating increments one element in place,
	/// indexed by the picked item's candy id.
	/// </summary>
	public int[] candyData
	{
		get{return SGStorage.Candies; }
		set {SGStorage.Candies = value;}
	}

	/// <summary>
	/// Item name to effect duration in seconds at the player's item level. LoadItemData rebuilds
	/// it, and each timed item coroutine and cooldown icon reads from it.
	/// </summary>
	public Dictionary<string, int> itemData = new Dictionary<string, int>(); 
	/// <summary>
	/// Stored item levels. The getter creates an empty dictionary in storage when none exists, so
	/// reads through it do not return null.
	/// </summary>
	public Dictionary<string, int> itemLevel
	{
		get {
			if (SGStorage.Items == null)
			{
				SGStorage.Items = new Dictionary<string, int>();
			}
			return SGStorage.Items; 
		}
		set{SGStorage.Items = value;}
	} 
	private Camera c; 
	public PlayerStats directMove; 
	private GameController controller;
	public int transfomChar;
	public SkillType skillType;

	/// <summary>
	/// Local position of the PlayerStats object; Move eases its y toward height.
	/// </summary>
	public Vector3 curMdPos
	{
		get 
		{
			return directMove.transform.localPosition;
		}
	}
	
	public GameObject curModel
	{
		get{return directMove.curModel;}
	} 

	private int sSpeedDuration = 5; 
	private int sArmorCount = 1; 
	/// <summary>
	/// Seconds the DoubleCoin and God skills last in UsingSkill.
	/// </summary>
	private int sDoubleCoinDuration = 5; 
	private int sGodDuration = 5; 
	
	public GameObject skyStar; 
	/// <summary>
	/// Kept apart from godModeEnable. Smoker's swap and JumpHigh set it, GodMode toggles it, and a
	/// landing from the sky clears it.
	/// </summary>
	public bool OnGodMode; 
	[HideInInspector]
	public int multiplier = 1; 

	public bool magnetEnable;
	public bool godModeEnable;
	public bool superSpeedEnable;
	public bool doubleStarEnable;
	public bool bigStarEnable;
	public bool skillChargeEnable;
	public bool itemSuperSppedEnable;
	[HideInInspector]
	public int magnetDuration;
	[HideInInspector]
	public int godDuration;
	[HideInInspector]
	public int shieldCount;
	[HideInInspector]
	public int doubleStarDuration;
	[HideInInspector]
	public int skillChargeDuration;
	[HideInInspector]
	public int bigStarDuration;
	[HideInInspector]
	public int superSpeedDuration;
	public bool isItemEnable;
	[HideInInspector]
	public bool isUseVideoRevive;

	public GameObject[] shieldArr;
	public GameObject shieldEffect;
	public GameObject magnetEffect;
	public GameObject godEffect;
	public GameObject skillChargeEffect;
	public GameObject absorbEffect;
	public GameObject speedUpEffect;
	public ParticleSystem smokeEff;
	public ParticleSystem hitEff;
	public ParticleSystem disappearEff;
	public ParticleSystem speedEffect;
	public ParticleSystem originSpeedEffect;

	public bool sAbsorbEnable;
	public bool ssSpeedEnable;
	public bool sDoubleCoinEnable;
	public bool skillInUse;
	public int skillDuration;

	[HideInInspector]
	public int baseScoreBonus;
	[HideInInspector]
	public int starBonus;
	[HideInInspector]
	public int totalScoreBonus;
	[HideInInspector]
	public int magnetStarBonus;
	[HideInInspector]
	public int fastForwardStarBonus;
	[HideInInspector]
	public int skillBonus;
	[HideInInspector]
	public int armorBonus;
	[HideInInspector]
	public int everyThingsBonus;
	[HideInInspector]
	public int godBonus;
	[HideInInspector]
	public float bonusStarDuringGame;

	public Dictionary<string, IEnumerator> itemInst = new Dictionary<string, IEnumerator>(); 

	private string data; 
	private Transform cachedTranf;

	private float curAnimSpeed = 1f;

	/// <summary>
	/// Target local y for the model, read from the model's starting y in Start; Move eases the
	/// model toward it.
	/// </summary>
	private float height = 10;
	[HideInInspector]
	public bool isEndJumpHigh = true;
	/// <summary>
	/// FlyToTheSky sets this back to 50 at each rise.
	/// </summary>
	public float magnetArea = 50f; 

	[HideInInspector]
	public Dictionary<int, CharacterType> candyAndChar = new Dictionary<int, CharacterType>(); 

	/// <summary>
	/// Lane positions indexed by curDirectPos. Swipes move two indices at a time within 0 to 5, so
	/// from the start index 3 only lanes 1, 3 and 5 are reached.
	/// </summary>
	public List<Vector3> directionPos;
	public int curDirectPos;
	/// <summary>
	/// Last lane chosen by a swipe or SideCollision, used for the swipe limit flags. preDirectPos
	/// is the lane held before the last swipe, which SideCollision returns to.
	/// </summary>
	private int moveDirectPos;
	private int preDirectPos;

	void OnGUI()
	{
	}
	
	public static PlayerControl instance; 
	public bool canControl; 
	public GameObject playerMover;
	public IEnumerator lastEatingItemCoroutine;
	
	/// <summary>
	/// Fall speed in units per second on the way down from the sky. It is reset to 15 before each
	/// rise and grows by 20 per second during a fall.
	/// </summary>
	private float velocity = 15f; 
	
	/// <summary>
	/// Euler target for the model's local rotation; swipes tilt z by ±25 and Move slerps toward it.
	/// </summary>
	private Vector3 rotation = Vector3.zero; 
	
	/// <summary>
	/// Reads the model's height before any movement changes it. From the first second on,
	/// SpeedCalculate then recomputes the animation speed once a second.
	/// </summary>
	void Start()
	{
		height = curMdPos.y; 
		LoadItemData(); 
		ReturnToOriginSpeedEffect(); 
		InvokeRepeating("SpeedCalculate", 1, 1); 
	}

	[HideInInspector]
	public List<int> charactersName = new List<int>(); 
	/// <summary>
	/// Raw skin CSV rows per character name. GetSkinData turns them into charactersSkin, keyed by
	/// character and then skin name.
	/// </summary>
	public Dictionary<string, Dictionary<int, string>> configCharSkin = new Dictionary<string, Dictionary<int, string>>(); 
	public Dictionary<string, Dictionary<string, CharacterSkinData>> charactersSkin = new Dictionary<string, Dictionary<string, CharacterSkinData>>();

	/// <summary>
	/// Each row is comma-split: column 1 is the skin name, 2 the star price, 3 the gem price and 4
	/// the colour. The texture loads from Texture/CharacterSkins/&lt;character&gt;/&lt;skin&gt;.
	/// int.Parse throws on a non-numeric price, and a repeated skin name throws on Add.
	/// </summary>
	void GetSkinData(string charName)
	{
		Dictionary<int, string> rowData = configCharSkin[charName]; 
		Dictionary<string, CharacterSkinData> skinData = new Dictionary<string, CharacterSkinData>(); 
		foreach(var item in rowData)
		{
			string[] rowValue = item.Value.Split(","[0]); 
			string skinName = rowValue[1]; 
			string skinPath = "Texture/CharacterSkins/" + charName + "/" + skinName; 
			Texture skinTexture = Resources.Load(skinPath) as Texture; 
			int priceStar = int.Parse(rowValue[2]); 
			int priceGem = int.Parse(rowValue[3]); 
			string skinColor = rowValue[4]; 
			bool unlock = false; 
			string usedTexture = charName + skinName; 
			// Unlock state lives in SGStorage.Skins under character name plus skin name; any
			// non-zero value counts as unlocked.
			if(SGStorage.Skins.ContainsKey(usedTexture))
			{
				if(SGStorage.Skins[usedTexture] == 0)
				{
					unlock = false; 
				}
				else
				{
					unlock = true; 
				}
			}
			else
			{
				// A skin seen for the first time is registered: Default starts unlocked with 1,
				// every other skin locked with 0.
				if(skinName == "Default")
				{
					SGStorage.Skins.Add(usedTexture, 1); 
				}
				else
				{
					SGStorage.Skins.Add(usedTexture, 0);
				}
				
				if(SGStorage.Skins[usedTexture] == 0)
				{
					unlock = false; 
				}
				else
				{
					unlock = true; 
				}
			}

			CharacterSkinData data = new CharacterSkinData(); 
			data.priceGem = priceGem; 
			data.priceStar = priceStar; 
			data.skinTexture = skinTexture; 
			data.skinName = skinName; 
			data.isUnlock = unlock; 
			data.skinColor = skinColor;  
			
			skinData.Add(skinName, data); 
		}

		// Add throws if the same character is processed twice; Awake calls this once per
		// character.
		charactersSkin.Add(charName, skinData); 
	}
	
	void PlayerAnimFlyUp()
	{
		curModel.GetComponent<Animation>().Play("FlyUp"); 
	}
	
	/// <summary>
	/// Sets the static instance other objects use. For each character index it loads the character
	/// CSV and the skin CSV from Characters/ and builds that character's skin data, before any run
	/// starts.
	/// </summary>
	void Awake()
	{
		instance = this; 
		// The middle lane is index 3, also the lane a near miss sends back to before the first swipe.
		curDirectPos = 3; 
		preDirectPos = 3; 
		controller = GameObject.Find("GameController").GetComponent<GameController>();
		directMove = GetComponentInChildren<PlayerStats>(); 
		canControl = false;

		originSpeedEffect = speedEffect;

		for(int i = 0; i < charCount; ++i)
		{
			string charName = ((CharacterType)i).ToString(); 
			string path = "Characters/ConfigCharacter" + charName; 
			Dictionary<int, string> rowData = CSVReader.instance.ReadCsvFile(path); 
			
			characterData.Add(charName, rowData); 

			string pathSkin = "Characters/Skins/ConfigCharacter" + charName + "Skin";
			Dictionary<int, string> rowDataSkin = CSVReader.instance.ReadCsvFile(pathSkin); 
			
			configCharSkin.Add(charName, rowDataSkin); 

			GetSkinData(((CharacterType)i).ToString()); 
		}

		// The loop runs charNameCount - 1 times, so the last CharacterType name gets no entry.
		int charNameCount = System.Enum.GetNames(typeof(CharacterType)).Length; 
		int curCharName = 193; 
		for(int i = 0; i < charNameCount - 1; ++i)
		{
			charactersName.Add(curCharName); 
			curCharName++; 
		}

		candyAndChar.Add(1, CharacterType.Merry); 
		candyAndChar.Add(2, CharacterType.Teemo); 
		candyAndChar.Add(3, CharacterType.Daisy); 
		candyAndChar.Add(4, CharacterType.Kkosom); 
		candyAndChar.Add(5, CharacterType.Yor); 

		isEndJumpHigh = true; 
		cachedTranf = transform; 
	}
	
	/// <summary>
	/// Forward motion and timers only run after the game has started, while steering and easing run
	/// every frame. Inside Move, the lane easing, model height and tilt need canControl; the rise
	/// and fall do not.
	/// </summary>
	void Update()
	{ 
		if(controller.isGameStart)
		{
			cachedTranf.Translate(cachedTranf.forward * directMove.speed * Time.deltaTime); 
			// Uses unscaled time, so play time keeps counting when Time.timeScale changes.
			SGStorage.Data.PlayTime += Time.unscaledDeltaTime; 
			timePlaying += Time.unscaledDeltaTime; 
		}

		// Keys 1 and 2 nudge the animation speed by 0.1; SpeedCalculate overwrites the value on
		// its next run.
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{ 
			curAnimSpeed += 0.1f; 
		} 

		if(Input.GetKeyDown(KeyCode.Alpha2))
		{ 
			curAnimSpeed -= 0.1f; 
		} 

		if(skillInUse)
		{
			// Drains the full 100 charge over the skill's duration. Both operands are int, so
			// 100/skillDuration is truncated: 5 seconds gives 20 per second, while 3 seconds gives
			// 33 and drains 99 by the end.
			directMove.skillCharge -= (100/skillDuration) * Time.deltaTime; 
		}

		DirectionMove(); 
		Move(); 
	} 

	
	
	/// <summary>
	/// Emission 50 and start speed 500 for super speed. ReturnToOriginSpeedEffect puts emission
	/// back to 0 and start speed to 250.
	/// </summary>
	public void TransformToSuperSpeedEfect()
	{
		speedEffect.emissionRate = 50; 
		speedEffect.startSize = 1f; 
		speedEffect.startSpeed = 500; 
	}
	
	public void ReturnToOriginSpeedEffect()
	{
		speedEffect.emissionRate = 0; 
		speedEffect.startSize = 1; 
		speedEffect.startSpeed = 250f; 
	}


#region ItemCreating


	private bool isPlayWarning; 
	private float itemEnableTime; 

	/// <summary>
	/// Entry point for each pickup, run as a coroutine. It applies the item at once and afterwards
	/// only manages isItemEnable. Timed items are coroutines started by name, so a repeat pickup
	/// can stop the running one and start a fresh one with a full duration.
	/// </summary>
	public IEnumerator ItemEating(ItemType type, ItemComp item)
	{
		if(type != ItemType.Candy)
		{
			AudioManager.instance.PlaySound(AudioClipManager.instance.fxCollectItem); 
		}
		isItemEnable = true; 
		itemEnableTime = Time.time; 
		switch(type)
		{ 
		case ItemType.Magnet: 
			if(magnetEnable)
			{
				StopCoroutine("Magnet"); 
			}
			StartCoroutine("Magnet"); 
			break; 
		case ItemType.Shield: 
			// The shield checks its effect object rather than a flag, because Armor and
			// ResetShieldSkill toggle that object.
			if(shieldEffect.activeSelf)
			{
				StopCoroutine("Armor"); 
			}
			StartCoroutine("Armor"); 
			break; 
		case ItemType.God: 
			if(godModeEnable)
			{
				StopCoroutine("God"); 
			}
			StartCoroutine("God"); 
			break; 
		case ItemType.BigStar: 
			if(bigStarEnable)
			{
				StopCoroutine("BigStar");  
			}
			StartCoroutine("BigStar"); 
			break; 
		case ItemType.DoubleStar: 
			if(doubleStarEnable)
			{
				StopCoroutine("DoubleStar"); 
			}
			StartCoroutine("DoubleStar"); 
			break; 
		// Clears the platforms and fades the screen. The Boom skill reuses this case with a null
		// item.
		case ItemType.Boom: 
			GameController.instance.DisableAllPlatform(); 
			AudioManager.instance.PlaySound(AudioClipManager.instance.fxBoom); 
			StartCoroutine(UIController.instance.FadeScreen());
			break; 
		// Ignored while already masked. Picks a different index from 0 to 5 (Random.Range's int
		// upper bound is exclusive), stores it in transfomChar and swaps to it after 0.4 seconds
		// of smoke.
		case ItemType.Mask:
			if(!directMove.isOnMask)
			{
				int randChar = (int)cType; 
				while(randChar == (int)cType)
				{
					randChar = Random.Range(0, 6);
				}

				transfomChar = randChar; 

				StartCoroutine(Smoker((int)cType, randChar, false, 0.4f)); 
			}
			break; 
		case ItemType.SuperSpeed: 
			if(superSpeedEnable)
			{
				StopCoroutine("SuperSpeed"); 
			}
			StartCoroutine("SuperSpeed"); 
			break; 
		case ItemType.Candy: 
			// item must be non-null here. item.candy indexes both the stored candy counts and the
			// per-run tally that ShowCandyNotice checks.
			if(DailyQuestComp.instance.qType == QuestType.Candy)
			{
				DailyQuestComp.instance.IncreaseCurQuestState(1); 
			}	
			AudioManager.instance.PlaySound(AudioClipManager.instance.fxCollectCandy); 
			candySeeking++; 
			candyData[item.candy]++; 
			if(candyEatingOnOneRun.ContainsKey(item.candy))
			{
				candyEatingOnOneRun[item.candy]++; 
			}
			else
			{
				candyEatingOnOneRun.Add(item.candy, 1); 
			}
			break; 
		case ItemType.SkillCharge: 
			if(skillChargeEffect)
			{
				StopCoroutine("SkillCharge"); 
			}
			StartCoroutine("SkillCharge"); 
			break; 
		}
		// isItemEnable stays true for 2 seconds after the last pickup.
		yield return new WaitForSeconds(2f); 
		// A later pickup moves itemEnableTime forward, so the older coroutine leaves the flag set.
		// With pickups at t=0 and t=1, the first wakes at t=2, sees 2 < 3 and does nothing; the
		// second clears the flag at t=3.
		if(Time.time >= itemEnableTime + 2f)
			isItemEnable = false;
	}

	/// <summary>
	/// Shows the cooldown icon and counts the magnet quest, then keeps the magnet on for the item's
	/// level duration.
	/// </summary>
	private IEnumerator Magnet()
	{
		magnetEnable = true; 
		magnetEffect.SetActive(true); 
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[0], itemData[ItemType.Magnet.ToString()]); 
		if(DailyQuestComp.instance.qType == QuestType.Magnet)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		yield return new WaitForSeconds(itemData[ItemType.Magnet.ToString()]); 
		magnetEffect.SetActive(false); 
		// Super speed also relies on magnetEnable, so the flag stays on while it runs.
		// ResetSuperSpeedSkill clears it later if no magnet effect is showing.
		if(!superSpeedEnable)
		{
			magnetEnable = false; 
		} 
	}

	/// <summary>
	/// Same end steps as Magnet without the wait; used by ResetToBeginning.
	/// </summary>
	private void StopMagnet()
	{
		StopCoroutine("Magnet"); 
		magnetEffect.SetActive(false); 
		if(!superSpeedEnable)
		{
			magnetEnable = false;
		}
	}

	/// <summary>
	/// Shows the cooldown icon and counts the god quest, then holds god mode and its effect for the
	/// item's duration.
	/// </summary>
	private IEnumerator God()
	{
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[2], itemData[ItemType.God.ToString()]); 
		godModeEnable = true; 
		godEffect.SetActive(true); 
		if(DailyQuestComp.instance.qType == QuestType.God)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		yield return new WaitForSeconds(itemData[ItemType.God.ToString()]); 
		godEffect.SetActive(false); 
		// Super speed holds god mode too, so the flag stays on here. After super speed,
		// TemporaryImmortality clears it when the god effect is off.
		if(!superSpeedEnable)
		{
			godModeEnable = false; 
		}
	}
	
	private void StopGod()
	{
		StopCoroutine("God"); 
		godEffect.SetActive(false); 
		if(!superSpeedEnable)
		{
			godModeEnable = false;
		}
	}
	
	/// <summary>
	/// Only the quest count happens while big star is active, so double star does not start on top
	/// of a running big star.
	/// </summary>
	private IEnumerator DoubleStar()
	{
		if(DailyQuestComp.instance.qType == QuestType.DoubleStar)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		if(!bigStarEnable)
		{
			MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[3], itemData[ItemType.DoubleStar.ToString()]); 
			doubleStarEnable = true; 
			yield return new WaitForSeconds(itemData[ItemType.DoubleStar.ToString()]); 
			doubleStarEnable = false; 
		}
	}
	
	/// <summary>
	/// Ends double star at once; used by ResetToBeginning.
	/// </summary>
	private void StopDoubleStar()
	{
		StopCoroutine("DoubleStar"); 
		doubleStarEnable = false;
	}

	/// <summary>
	/// Raises skillChargeEnable and the booster UI effect for the item's duration.
	/// </summary>
	private IEnumerator SkillCharge()
	{
		skillChargeEnable = true; 
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[4], itemData[ItemType.SkillCharge.ToString()]); 
		MainMenu.instance.ChargeBoosterEfect(true); 
		if(DailyQuestComp.instance.qType == QuestType.SkillCharge)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		yield return new WaitForSeconds(itemData[ItemType.SkillCharge.ToString()]); 
		MainMenu.instance.ChargeBoosterEfect(false); 
		skillChargeEnable = false; 
	}

	private void StopSkillCharge()
	{
		StopCoroutine("SkillCharge"); 
		MainMenu.instance.ChargeBoosterEfect(false); 
		skillChargeEnable = false; 
	}

	/// <summary>
	/// Sets one point of armor on PlayerStats and shows the shield objects; ResetShieldSkill ends
	/// it after the shield duration.
	/// </summary>
	private IEnumerator Armor()
	{
		directMove.armor = 1;
		shieldEffect.SetActive(true); 
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[1], itemData[ItemType.Shield.ToString()]); 
		if(DailyQuestComp.instance.qType == QuestType.Shield)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		foreach(GameObject item in shieldArr)
		{
			item.SetActive(true); 
		}
		
		yield return new WaitForSeconds(itemData[ItemType.Shield.ToString()]); 
		ResetShieldSkill(); 
	}

	/// <summary>
	/// Big star overrides double star: it clears doubleStarEnable before turning itself on.
	/// </summary>
	private IEnumerator BigStar()
	{
		if(doubleStarEnable)
		{
			doubleStarEnable = false; 
		}
		bigStarEnable = true; 
		if(DailyQuestComp.instance.qType == QuestType.BigStar)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[5], itemData[ItemType.BigStar.ToString()]); 
		yield return new WaitForSeconds(itemData[ItemType.BigStar.ToString()]); 
		bigStarEnable = false; 
	} 
	
	private void StopBigStar()
	{
		StopCoroutine("BigStar"); 
		bigStarEnable = false; 
	}

	/// <summary>
	/// Turns on god mode, magnet and flight together, lifts the player to height 15 and sets the
	/// configured flash speed. After the item duration it resets the super speed state and grants
	/// one second of blinking immunity.
	/// </summary>
	private IEnumerator SuperSpeed()
	{
		if(DailyQuestComp.instance.qType == QuestType.SuperSpeed)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(1); 
		}
		// Picking up super speed during a super speed skill ends the skill coroutine so the two do
		// not overlap, and ends its use as the skill's own end would.
		if(isOnSuperSpeed && skillType == SkillType.SuperSpeed)
		{
			StopCoroutine("UsingSkill"); 
			skillInUse = false; 
			canUseSkill = true; 
		}
		isOnSuperSpeed = true; 
		MainMenu.instance.ShowSkillCooldown(UIController.instance.itemIcon[6], itemData[ItemType.SuperSpeed.ToString()]); 
		godModeEnable = true; 
		magnetEnable = true; 
		itemSuperSppedEnable = true; 
		StartCoroutine(FlyToTheSky(15)); 
		speedEffect.emissionRate = 0; 
		speedEffect.gameObject.SetActive(true); 
		CameraOffSet.instance.FastForwardEffect(); 
		directMove.speed = ConfigGameplay.instance.flashSkillSpeed; 
		superSpeedEnable = true; 
		TransformToSuperSpeedEfect(); 
		
		for(int i = 0; i < 2; i++)
		{
			speedUpEffect.transform.GetChild(i).GetComponent<ParticleSystem>().Play();  
		}
		AudioManager.instance.PlaySound(AudioClipManager.instance.fxFastWind); 
		
		yield return new WaitForSeconds(itemData[ItemType.SuperSpeed.ToString()]); 
		
		ResetSuperSpeedSkill(); 
		StartCoroutine(TemporaryImmortality(1, true)); 
	}
	
	/// <summary>
	/// True during any speed boost: the super speed item, the SuperSpeed skill or a speed gate.
	/// </summary>
	public bool isOnSuperSpeed;

	/// <summary>
	/// Setting isEndJumpHigh lets Move start the fall. magnetEnable is cleared only when no magnet
	/// effect is showing, so a magnet picked up during super speed keeps working.
	/// </summary>
	private void ResetSuperSpeedSkill()
	{
		isEndJumpHigh = true; 
		isOnSuperSpeed = false; 
		AudioManager.instance.StopLoopingSound(); 
		directMove.isSlowSpeed = false; 
		superSpeedEnable = false; 
		ssSpeedEnable = false; 
		ReturnToOriginSpeedEffect(); 
		if(!magnetEffect.activeSelf)
		{
			magnetEnable = false; 
		}
		itemSuperSppedEnable = false; 
	}
	
	/// <summary>
	/// Runs the current skill. DirectionMove starts it by name on a double tap at full charge,
	/// which lets the super speed item stop it. canUseSkill blocks re-entry until it ends, and
	/// AllSkillTurn(false) first clears flags another skill may have left on.
	/// </summary>
	public IEnumerator UsingSkill()
	{
		if(canUseSkill)
		{
			if(DailyQuestComp.instance.qType == QuestType.ActiveSkill)
			{
				DailyQuestComp.instance.IncreaseCurQuestState(1); 
			}
			AllSkillTurn(false); 
			AudioManager.instance.PlaySound(AudioClipManager.instance.fxActiveSkill); 
			// Lets FullEnergyWarning play again the next time the charge reaches 100.
			isPlayWarning = false;  
			canUseSkill = false; 
			switch(skillType)
			{
			// Same effect as the super speed item, but marked as a skill in use so Update drains
			// the charge over the item's duration.
			case SkillType.SuperSpeed:
				if(isOnSuperSpeed)
				{
					StopCoroutine("SuperSpeed"); 
				}

				isOnSuperSpeed = true;
				CameraOffSet.instance.FastForwardEffect();
				skillDuration = itemData[ItemType.SuperSpeed.ToString()]; 
				skillInUse = true; 
				godModeEnable = true;
				magnetEnable = true;
				itemSuperSppedEnable = true;
				StartCoroutine(FlyToTheSky(15));
				speedEffect.emissionRate = 0; 
				speedEffect.gameObject.SetActive(true); 
				directMove.speed = ConfigGameplay.instance.flashSkillSpeed; 
				superSpeedEnable = true; 
				TransformToSuperSpeedEfect();
				
				for(int i = 0; i < 2; i++)
				{
					speedUpEffect.transform.GetChild(i).GetComponent<ParticleSystem>().Play(); 
				}
				AudioManager.instance.PlaySound(AudioClipManager.instance.fxFastWind); 

				yield return new WaitForSeconds(itemData[ItemType.SuperSpeed.ToString()]); 
				ResetSuperSpeedSkill(); 
				StartCoroutine(TemporaryImmortality(1, true)); 
				break; 
			// Boom has no duration: the charge is spent at once.
			case SkillType.Boom:
				StartCoroutine(ItemEating(ItemType.Boom, null)); 
				directMove.skillCharge = 0; 
				break; 
			case SkillType.Armor:
				directMove.armor = 1;
				shieldEffect.SetActive(true); 
				skillDuration = itemData[ItemType.Shield.ToString()]; 
				skillInUse = true; 
				foreach(GameObject item in shieldArr)
				{
					item.SetActive(true); 
				}
				
				yield return new WaitForSeconds(itemData[ItemType.Shield.ToString()]); 
				ResetShieldSkill(); 
				directMove.skillCharge = 0; 
				break; 
			case SkillType.DoubleCoin: 
				sDoubleCoinEnable = true; 
				skillDuration = sDoubleCoinDuration; 
				skillInUse = true;
				yield return new WaitForSeconds(sDoubleCoinDuration); 
				directMove.skillCharge = 0; 
				sDoubleCoinEnable = false; 
				break; 
			case SkillType.God:
				godModeEnable = true;
				skillDuration = sGodDuration; 
				skillInUse = true; 
				godEffect.SetActive(true); 
				yield return new WaitForSeconds(sGodDuration); 
				directMove.skillCharge = 0; 
				godEffect.SetActive(false); 
				StartCoroutine(TemporaryImmortality(1, true)); 
				break; 
			// The charge is spent at once, and this object's CreateItem animation plays.
			case SkillType.ItemCreate:
				directMove.skillCharge = 0; 
				transform.GetComponent<Animation>().Play("CreateItem"); 
				break; 
			// Nothing happens here; DirectionMove does not start UsingSkill for this type.
			case SkillType.Double:
				break; 
			}
			// Reached when the chosen case finishes. If the super speed item stops this coroutine,
			// it sets these two flags itself.
			skillInUse = false; 
			canUseSkill = true; 
		}
	}

	/// <summary>
	/// Ends the shield for both the Armor item and the Armor skill.
	/// </summary>
	private void ResetShieldSkill()
	{
		// Only positive armor is cleared. The skill charge is left to the caller.
		if(directMove.armor > 0)
		{
			directMove.armor = 0;
		}
		shieldEffect.SetActive(false);
	}

	/// <summary>
	/// Sets the super speed, absorb, speed gate, double coin and god mode flags to one value in a
	/// single call.
	/// </summary>
	private void AllSkillTurn(bool isOn)
	{
		superSpeedEnable = isOn;
		sAbsorbEnable = isOn;
		ssSpeedEnable = isOn; 
		sDoubleCoinEnable = isOn; 
		godModeEnable = isOn; 
	}
#endregion
	
	[HideInInspector]
	public bool isOnSky; 

	private float heightToFly; 
	
	/// <summary>
	/// Consumes the swipe and double-tap flags set by SwipeControl and resets each one, so a
	/// gesture acts once. Lane swipes only change curDirectPos; Move does the easing.
	/// </summary>
	public void DirectionMove()
	{ 
		if(canControl)
		{
			if(SwipeControl.instance.swipeL)
			{
				// Blocked at the left edge, since 1 - 2 is below 0. The flag is still cleared and
				// the swipe sound still plays.
				if(curDirectPos - 2 >= 0)
				{
					preDirectPos = curDirectPos; 
					moveDirectPos = curDirectPos - 2; 
					curDirectPos = moveDirectPos; 
					rotation.z += 25; 
					if(trail != null)
					{
						trailVelocity.x = -20; 
                    	trail.ChangeVelocity(trailVelocity); 
                    } 
				}
				
				SwipeControl.instance.swipeL = false;
				AudioManager.instance.PlaySound(AudioClipManager.instance.fxSwipe); 
			}
			
			if(SwipeControl.instance.swipeR)
			{
				// Blocked at the right edge, since 5 + 2 is above 5.
				if(curDirectPos + 2 <= 5)
				{
					preDirectPos = curDirectPos; 
					moveDirectPos = curDirectPos + 2; 
					curDirectPos = moveDirectPos; 
					if(trail != null)
					{
						trailVelocity.x = 20; 
                    	trail.ChangeVelocity(trailVelocity); 
                	}
                	rotation.z -= 25; 
				}
				SwipeControl.instance.swipeR = false;
				AudioManager.instance.PlaySound(AudioClipManager.instance.fxSwipe); 
			}
			
			if(SwipeControl.instance.swipeU)
			{ 
				SwipeControl.instance.swipeU = false; 
				// flyUp stays true until EndFlyUp or a landing, and isOnSky blocks fly-ups in
				// flight, so a new fly-up cannot start over one in progress.
				if(!flyUp && !isOnSky)
				{
					// A slide-down still playing is sped up to 3 so it ends quickly.
					if(modelAnim.IsPlaying("TurnDown"))
					{
						slideDownState.speed = 3f; 
					} 
					SwipeControl.instance.swipeU = false; 
					flyUp = true; 
					if(GameController.instance.isTutorialOn)
					{
						directMove.speed = ConfigGameplay.instance.speedJumpUpDown;
					}
					Vector3 cmr = MainCameraController.instance.changeVt; 
					cmr.x = -10; 
					cmr.z = 0; 
					if(trail != null)
					{
						trailVelocity.y = -20; 
                    	trail.ChangeVelocity(trailVelocity); 
                    } 
                    
					// PlayQueued with PlayNow starts the clip at once and returns its state, kept
					// so a following slide-down can speed it up.
					flyUpState = modelAnim.GetComponent<Animation>().PlayQueued("TurnUp", QueueMode.PlayNow); 
					flyUpState.speed = curAnimSpeed; 
					curModel.GetComponent<Animation>()["FlyUp"].speed = curAnimSpeed;
					MainCameraController.instance.ChangeRotation(cmr, 0); 
					rotation.z = 0; 
					AudioManager.instance.PlaySound(AudioClipManager.instance.fxSwipe); 
				}
			}
			if(SwipeControl.instance.swipeD)
			{
				SwipeControl.instance.swipeD = false; 
				if(!slideDown && !isOnSky)
				{
					if(modelAnim.IsPlaying("TurnUp"))
					{
						flyUpState.speed = 3f; 
					} 
					slideDown = true; 
					if(GameController.instance.isTutorialOn)
					{
						directMove.speed = ConfigGameplay.instance.speedJumpUpDown;
					}
					Vector3 cmr = MainCameraController.instance.changeVt; 
					cmr.x = 20;  
					cmr.z = 0; 

					// Lowers the shadow offset for the slide; Flying puts it back to 0.8.
					shadow.distY = -2.9f; 

					slideDownState = modelAnim.GetComponent<Animation>().PlayQueued("TurnDown", QueueMode.PlayNow); 
					slideDownState.speed = curAnimSpeed; 
					curModel.GetComponent<Animation>()["SlideDown"].speed = curAnimSpeed; 
					MainCameraController.instance.ChangeRotation(cmr, 0); 
					if(trail != null)
					{
						trailVelocity.y = 20; 
                    	trail.ChangeVelocity(trailVelocity); 
                	} 
					rotation.z = 0; 
					AudioManager.instance.PlaySound(AudioClipManager.instance.fxSwipe); 
				}
			}
			
			if(SwipeControl.instance.doubleTab)
			{
				SwipeControl.instance.doubleTab = false;
				// Needs the full 100 charge and canUseSkill, which both a running skill and
				// TemporaryImmortality clear.
				if(directMove.skillCharge >= 100 && canUseSkill)
				{ 
					if(skillType != SkillType.Double)
					{
						StartCoroutine("UsingSkill"); 
					}
				}
			}
			
			// Tells SwipeControl when the last chosen lane is the left or right edge.
			if(moveDirectPos == 1)
			{
				SwipeControl.instance.isLimitLeft = true; 
				SwipeControl.instance.isLimitRight = false; 
			}
			else if(moveDirectPos == 3)
			{
				SwipeControl.instance.isLimitLeft = false; 
				SwipeControl.instance.isLimitRight = false; 
			}
			else if(moveDirectPos == 5)
			{
				SwipeControl.instance.isLimitLeft = false; 
				SwipeControl.instance.isLimitRight = true; 
			}
		}
	} 


	/// <summary>
	/// Starts the full-energy check 3 seconds in and every second after that. Sets the score
	/// multiplier from the daily quest state.
	/// </summary>
	public void StartGame()
	{
		GameController.instance.EndAnim();
		InvokeRepeating("FullEnergyWarning", 3, 1); 
		if(DailyQuestComp.instance.isComplete)
		{
			multiplier = 5; 
		}
		else
		{
			multiplier = 1; 
		}
	}
	
	/// <summary>
	/// Levels the camera tilt and model pitch and puts the shadow offset back.
	/// </summary>
	public void Flying()
	{
		Vector3 cmr = MainCameraController.instance.changeVt; 
		cmr.x = 0; 
		MainCameraController.instance.heightChange = 0; 
		rotation.x = 0; 
		shadow.distY = 0.8f; 
		MainCameraController.instance.ChangeRotation(cmr, 0); 
	}
	
	/// <summary>
	/// Clears flyUp so another fly-up can start, restores the clip speed a slide-down may have set
	/// to 3, and zeroes the trail's vertical velocity.
	/// </summary>
	public void EndFlyUp()
	{
		flyUp = false;
		modelAnim["TurnUp"].speed = curAnimSpeed; 
		if(trail != null)
		{
			trailVelocity.y = 0; 
            trail.ChangeVelocity(trailVelocity); 
        }
	}
	
	/// <summary>
	/// Mirror of EndFlyUp for the slide-down.
	/// </summary>
	public void EndFlyDown()
	{
		slideDown = false; 
		modelAnim["TurnDown"].speed = curAnimSpeed; 
		if(trail != null)
		{
			trailVelocity.y = 0; 
            trail.ChangeVelocity(trailVelocity);
        }
	}

	private float modelDepth;
	private float rootZ;

	public bool flyUp; 
	public bool slideDown; 
	
	public void EndFly()
	{
	}
	
	/// <summary>
	/// Runs each end-of-move handler to leave the mover level; used on revive and reset.
	/// </summary>
	private void ResetMover()
	{
		Flying(); 
		EndFlyUp(); 
		EndFlyDown(); 
		EndFly(); 
	}

	/// <summary>
	/// Eases the mover toward the current lane and drops the tilt once it is close. Then it handles
	/// the rise to and fall from the sky, and eases the model's height and rotation.
	/// </summary>
	public void Move()
	{ 
		Vector3 direct = directionPos[curDirectPos]; 
		direct.y = playerMover.transform.localPosition.y; 
		// Example: at half the max speed and deltaTime 0.02, the mover covers 0.5 × 5 × 0.02 = 5%
		// of the remaining gap this frame.
		float addSp = (directMove.speed / ConfigGameplay.instance.maxSpeed) * DODGE_SPEED * Time.deltaTime; 
		if(playerMover.transform.localPosition != direct && canControl)
		{
			playerMover.transform.localPosition = Vector3.Lerp(playerMover.transform.localPosition, direct, addSp); 
		}

		// Within 6 units of the lane's x, the swipe tilt and the trail's drift are dropped.
		if(playerMover.transform.localPosition.x < direct.x + 6f 
			&& playerMover.transform.localPosition.x > direct.x - 6f)
		{
			rotation.z = 0; 
			if(trail != null)
			{
				trail.ChangeVelocity(new Vector3(0, 0, 0)); 
			}
		}
		
		if(!isEndJumpHigh)
		{
			// Rises toward heightToFly by 2 × deltaTime of the remaining gap each frame.
			if(cachedTranf.position.y != heightToFly)
			{
				Vector3 newPos = new Vector3(cachedTranf.position.x, heightToFly, cachedTranf.position.z); 
				cachedTranf.position = Vector3.Lerp(cachedTranf.position, newPos, Time.deltaTime * 2); 
				
			}
		}
		
		// The fall speeds up: velocity starts at 15 and gains 20 per second, so after half a
		// second it is 25 units per second.
		if(isEndJumpHigh)
		{
			if(cachedTranf.position.y > 0)
			{
				cachedTranf.position -= cachedTranf.up * velocity * Time.deltaTime; 
				velocity += 20f * Time.deltaTime; 
				// Landing snaps y to exactly 0 and clears the fly and slide flags, isOnSky and
				// OnGodMode, so up and down swipes work again.
				if(cachedTranf.position.y <= 0)
				{
					slideDown = false; 
					flyUp = false; 
					
					Vector3 newPosParam = cachedTranf.position; 
					newPosParam.y = 0; 
					cachedTranf.position = newPosParam; 
					isOnSky = false; 
					if(OnGodMode)
					{
						OnGodMode = false; 
					}
				}
			}
		}
		
		// mdPos.z takes modelDepth, so the model's depth is eased together with its height.
		if(curMdPos.y != height && canControl)
		{
			Vector3 mdPos = curMdPos; 
			mdPos.y = height; 
			mdPos.z = modelDepth; 
			
			directMove.transform.localPosition = Vector3.Lerp(directMove.transform.localPosition, mdPos, Time.deltaTime * 3f); 
		}
		
		Quaternion nextRotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z); 
		if(canControl)
		{
			directMove.gameObject.transform.localRotation = Quaternion.Slerp(directMove.gameObject.transform.localRotation, nextRotation, Time.deltaTime * 7f); 
		}
	}
	
	/// <summary>
	/// After 0.3 seconds, sets the model's target height and depth to 0 and levels the camera.
	/// </summary>
	private IEnumerator FlyingDelay()
	{
		yield return new WaitForSeconds(0.3f); 
		height = 0; 
		Vector3 cmr = MainCameraController.instance.changeVt; 
		cmr.x = 0; 
		modelDepth = 0; 
		MainCameraController.instance.ChangeRotation(cmr, 0); 
	}

	
	
	


	/// <summary>
	/// On first use, seeds the stored character levels for every CharacterType name but the last:
	/// the first character at level 1, the rest at 0. Then loads the character in a coroutine.
	/// </summary>
	public void LoadPlayerData(int charType)
	{
		if(SGStorage.charactersLevel.Count <= 0)
		{
			int charCount = System.Enum.GetNames(typeof(CharacterType)).Length - 1; 
			for(int i = 0; i < charCount; i++)
			{
				int curValue; 
				if(i == 0)
				{
					curValue = 1; 
				}
				else
				{
					curValue = 0; 
				}
				SGStorage.charactersLevel.Add(((CharacterType)i).ToString(), curValue);
			}
		}
		StartCoroutine(LoadingPlayerData(charType)); 
	}

	private IEnumerator LoadingPlayerData(int charType)
	{	
		// Polls every 0.1 seconds until Awake has filled characterData.
		while(characterData.Count <= 0)
		{
			yield return new WaitForSeconds(0.1f); 
		}	

		multiplier = 1; 
		baseScoreBonus = 0; 
		starBonus = 0; 
		totalScoreBonus = 0; 
		magnetStarBonus = 0; 
		fastForwardStarBonus = 0; 
		skillBonus = 0; 
		armorBonus = 0; 
		godBonus = 0; 
		
		// Activates the chosen model by its CharacterType name and hides the other children,
		// except FollowEffect, which is kept on.
		directMove.model.transform.FindChild(((CharacterType)charType).ToString()).gameObject.SetActive(true); 
		foreach(Transform child in directMove.model.transform)
		{
			if(child.name != ((CharacterType)charType).ToString())
			{
				child.gameObject.SetActive(false); 
			}
			else
			{
				child.gameObject.SetActive(true); 
				child.GetComponent<Animation>().Play(child.name + "_Idle");
			}

			if(child.name == "FollowEffect")
			{
				child.gameObject.SetActive(true); 
			}
		}

		// The child at index charType becomes the model, and the skill is the SkillType with the
		// same number. The model's children must therefore be ordered like CharacterType.
		directMove.curModel = directMove.model.transform.GetChild(charType).gameObject; 
		cType = (CharacterType)charType; 
		skillType = (SkillType)charType; 
		
		string charName = ((CharacterType)charType).ToString(); 
		
		// Level 0 means locked. A character missing from storage is added at 0, or at 1 for
		// character 0.
		int lv = 0; 
		if(SGStorage.charactersLevel.ContainsKey(charName))
		{
			lv = SGStorage.charactersLevel[charName]; 
		}
		else
		{
			if(charType != 0)
			{
				SGStorage.charactersLevel.Add(charName, 0); 
			}
			else
			{
				SGStorage.charactersLevel.Add(charName, 1); 
			}

			lv = SGStorage.charactersLevel[charName]; 
		}
		
		Dictionary<int, string> configCharacter = characterData[charName]; 
		// The row for the character's level is comma-split. Column 3 is the star bonus percent
		// used by CalcFinalScore. Column 4 is a bonus routed by character index, e.g. index 2 into
		// fastForwardStarBonus; indexes 1 and 6 both feed totalScoreBonus.
		string[] configLevelData = configCharacter[lv].Split(","[0]);
		
		starBonus = int.Parse(configLevelData[3]);
		int characterBonus = int.Parse(configLevelData[4]); 
		if(charType == 0)
		{
			armorBonus = characterBonus;
		}
		else if(charType == 1)
		{
			totalScoreBonus = characterBonus;
		}
		else if(charType == 2)
		{
			fastForwardStarBonus = characterBonus;
		}
		else if(charType == 3)
		{
			godBonus = characterBonus;
		}
		else if(charType == 4)
		{
			magnetStarBonus = characterBonus;
		}
		else if(charType == 5)
		{
			skillBonus = characterBonus;
		}
		else if(charType == 6)
		{
			totalScoreBonus = characterBonus; 
		}

		// Rebuilds the saved trail, or Default when none is saved, under the new model.
		SetTrail(PlayerPrefs.GetString("CurrentTrail", "Default")); 
		MainMenu.instance.ChangeSkillIcon(skillType); 

	}

	/// <summary>
	/// For each ItemType but the last, reads row i + 1 of the item config. Duration is base (column
	/// 2) + (level - 1) × step (column 3): level 3 with base 5 and step 2 gives 9 seconds. Items
	/// with no stored level are stored at level 1.
	/// </summary>
	public void LoadItemData()
	{
		itemData.Clear(); 
		int itemCount = System.Enum.GetNames(typeof(ItemType)).Length - 1; 
		for(int i = 0; i < itemCount; i++)
		{
			int lvl = 1; 

			if(itemLevel.ContainsKey(((ItemType)i).ToString()))
			{
				lvl = itemLevel[((ItemType)i).ToString()]; 
			}
			else
			{
				itemLevel.Add(((ItemType)i).ToString(), 1); 
				lvl = itemLevel[((ItemType)i).ToString()]; 
			}

			string[] values = GameController.instance.configItem[i + 1].Split(","[0]); 
			int defaultCooldown = int.Parse(values[2]); 
			int addOncooldown = int.Parse(values[3]); 
			int curValue = defaultCooldown; 
			for(int j = 1; j < lvl; j++)
			{
				curValue += addOncooldown; 
			}
			itemData.Add(((ItemType)i).ToString(), curValue); 
		}


	}

	/// <summary>
	/// Cleared while a skill or TemporaryImmortality runs; gates the double-tap skill.
	/// </summary>
	private bool canUseSkill = true; 

	/// <summary>
	/// Gives god mode and blocks skills for time seconds in 0.1 second steps; time 3 gives 30
	/// steps. With isBlink the model's renderer toggles each step, and it is forced visible at the
	/// end whatever the step count.
	/// </summary>
	public IEnumerator TemporaryImmortality(float time, bool isBlink)
	{
		int timeToYield = (int)(time * 10); 
		godModeEnable = true; 
		canUseSkill = false; 
		for(int i = 0; i < timeToYield; i++)
		{
			if(isBlink)
			{
				curModel.GetComponentInChildren<SkinnedMeshRenderer>().enabled = !curModel.GetComponentInChildren<SkinnedMeshRenderer>().enabled; 
			}
			yield return new WaitForSeconds(0.1f); 
		}
		curModel.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true; 
		// A god item or skill whose effect is still showing keeps god mode on.
		if(!godEffect.activeSelf)
		{
			godModeEnable = false; 
		}
		canUseSkill = true; 
	}

	/// <summary>
	/// Swaps the visible model from oriChar to transformChar after time seconds, with smoke only
	/// when time is above 0. isOnMask false puts the mask on and takes the transformed character's
	/// skill. True takes it off, restores the character's own skill and grants 2 seconds of
	/// blinking immunity.
	/// </summary>
	public IEnumerator Smoker(int oriChar, int transformChar, bool isOnMask, float time)
	{
		if(time > 0)
		{
			smokeEff.Play(); 
		}
		directMove.model.transform.GetChild(oriChar).GetComponentInChildren<SkinnedMeshRenderer>().enabled = false; 
		OnGodMode = true; 
		yield return new WaitForSeconds(time); 
		OnGodMode = false; 
		// Flips the mask state: mask-on calls leave it true, unmask calls leave it false.
		directMove.isOnMask = !isOnMask; 
		
		directMove.curModel = directMove.model.transform.GetChild(transformChar).gameObject;
		directMove.model.transform.GetChild(transformChar).gameObject.SetActive(true); 
		directMove.model.transform.GetChild(oriChar).GetComponentInChildren<SkinnedMeshRenderer>().enabled = true; 
    	directMove.model.transform.GetChild(oriChar).gameObject.SetActive(false);

		if(!isOnMask)
		{
			skillType = (SkillType)transfomChar; 
		}
		else
		{
			skillType = (SkillType)cType; 
			StartCoroutine(TemporaryImmortality(2, true)); 
		}

		MainMenu.instance.ChangeSkillIcon(skillType); 
		if(time == 0)
		{
			// An instant swap, as ResetToBeginning uses, plays the character's intro clip.
			directMove.curModel.GetComponent<Animation>().Play(directMove.curModel.name + "_Introduce"); 
		}
		// Moves the trail onto the new model by rebuilding it from the current trail's name.
		SetTrail(trail.name); 
	}
	
	/// <summary>
	/// Stops control and movement at once. After 0.6 seconds it hides the shadow and speed effect.
	/// Offline, it offers the revive dialog with the death count; online, it ends the run through
	/// CalcFinalScore.
	/// </summary>
	public IEnumerator Dead()
	{
		canControl = false; 
		directMove.isAlive = false; 
		directMove.speed = 0; 
		MainMenu.instance.ChangePauseBtnState(false); 
		trail.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.6f); 
		shadow.gameObject.SetActive(false); 
		speedEffect.transform.parent.gameObject.SetActive(false); 
		if(!GameController.instance.isOnlineGame)
		{
			UIController.instance.ShowDialog("UISaveMe", true); 
			UIController.instance.curDlg.GetComponent<UISaveMe>().Init(deadCount); 
		}
		else
		{ 
			CalcFinalScore(); 
		}
	}

	public int deadCount; 

	private AnimationState flyUpState;
	private AnimationState slideDownState;
	
	/// <summary>
	/// Restores a run after death: clears platforms under a screen fade and grants 3 seconds of
	/// blinking immunity. It also restarts platform generation and time scale, then hands control
	/// back.
	/// </summary>
	public void Revive()
	{
		ResetMover(); 
		shadow.gameObject.SetActive(true); 
		trail.gameObject.SetActive(true); 
		UIController.instance.HideDialog("UISaveMe"); 
		GameController.instance.DisableAllPlatform(); 
		StartCoroutine(UIController.instance.FadeScreen()); 
		StartCoroutine(TemporaryImmortality(3, true)); 
		AudioManager.instance.PlayMusic();
		curModel.GetComponent<Animation>().PlayQueued(curModel.name + "_Move", QueueMode.PlayNow); 
		speedEffect.transform.parent.gameObject.SetActive(true); 
		RandomGeneratePlatform.instance.StartGame(); 
		Time.timeScale = 1; 
		directMove.isAlive = true; 
		canControl = true; 
		MainMenu.instance.ChangePauseBtnState(true); 
	}
	
	/// <summary>
	/// The parameter hides the height field. The fall speed is reset and heightToFly is first
	/// raised by 5, then set to height after 4/24 of a second. isEndJumpHigh stays false, so the
	/// player stays up until ResetSuperSpeedSkill ends the flight. The fly and slide flags are set
	/// after a further 20/24 of a second.
	/// </summary>
	public IEnumerator FlyToTheSky(float height)
	{
		velocity = 15; 
		curModel.GetComponent<Animation>().Play("TakeOff"); 
		heightToFly -= -5;
		isOnSky = true; 
		isEndJumpHigh = false; 
		magnetArea = 50; 
		
		yield return new WaitForSeconds(4.0f / 24.0f);
		
		heightToFly = height; 
		
		yield return new WaitForSeconds(20.0f / 24.0f); 
		
		slideDown = true; 
		flyUp = true; 
		curModel.GetComponent<Animation>().Play(curModel.name + "_Move"); 
	}
	
	/// <summary>
	/// Fixed high jump: rises toward 60 at speed 85 with OnGodMode on and places the sky star
	/// group. After 1.4 seconds it sets isEndJumpHigh so Move brings the player down; the landing
	/// clears OnGodMode.
	/// </summary>
	public IEnumerator JumpHigh()
	{
		skyStar.SetActive(false); 
		isOnSky = true; 
		isEndJumpHigh = false; 
		slideDown = true; 
		flyUp = true; 
		CameraOffSet.instance.JumpCameraEffect(); 
		curModel.GetComponent<Animation>().Play("TakeOff"); 
		OnGodMode = true; 
		heightToFly = 60; 
		PlayerStats.instance.speed = 85; 
		PutStarOnJumpHigh(); 
		yield return new WaitForSeconds(0.7f); 
		curModel.GetComponent<Animation>().Play(curModel.name + "_Move"); 
		yield return new WaitForSeconds(0.7f); 
		isEndJumpHigh = true; 
		velocity = 15f; 
	}

	/// <summary>
	/// Resets the star group and places it 45 units ahead of the player, at x and y 0.
	/// </summary>
	public void PutStarOnJumpHigh()
	{
		skyStar.SetActive(true);
		
		Vector3 newPos = Vector3.zero; 
		newPos.x = 0; 
		newPos.z = transform.position.z + 45; 
		skyStar.GetComponent<GroupCoinComp>().Reset(); 
		skyStar.transform.position = newPos; 
	}

	[HideInInspector]
	public float highestScore;

	private int candySeeking; 

	[HideInInspector]
	private float timePlaying; 

	[HideInInspector]
	public Dictionary<int, int> candyEatingOnOneRun = new Dictionary<int, int>();
	/// <summary>
	/// If candies were eaten this run, the candy dialog is shown; otherwise the run goes straight
	/// to CalcFinalScore.
	/// </summary>
	public void ShowCandyNotice()
	{
		if(candyEatingOnOneRun.Count > 0)
		{
			UIController.instance.ShowDialog("UICandyNotice", true); 
		}
		else
		{
			CalcFinalScore(); 
		}
	}

	/// <summary>
	/// Score = (stars + truncated distance) × multiplier + that sum × totalScoreBonus / 100
	/// (integer) + items × 100 + kills × 5. With 200 stars, distance 800.7, multiplier 1, bonus 10,
	/// 2 items and 4 kills: 1000 + 100 + 200 + 20 = 1320.
	/// </summary>
	public ObscuredFloat GetCurrentScore()
	{
		int coin = (int)directMove.stars; 
		int bonusCoinItemAndEnemy = ((int)directMove.totalItem * 100) + ((int)directMove.totalEnemyKill * 5); 
		int bonusCoin = coin + (int)(float)directMove.distance; 
		float score = (bonusCoin * multiplier) + ((bonusCoin * totalScoreBonus)/100) + bonusCoinItemAndEnemy; 
		int cScore = (int)score; 
		return (ObscuredFloat)(float)cScore; 
	}
	
	/// <summary>
	/// Bonus coins are stars × starBonus / 100 + stars × baseScoreBonus / 100 + the in-game star
	/// bonus. With 200 stars, starBonus 10, baseScoreBonus 0 and 5 in-game stars, the bonus is 25.
	/// The player gets 225 coins, and the final score is 25 plus the running score, e.g. 1320 + 25
	/// = 1345.
	/// </summary>
	public void CalcFinalScore()
	{ 
		GameController.instance.isGameStart = false;

		int bonusCoinAbilities = ((int)directMove.stars * starBonus/100); 
		int bonusCoinPerk = ((int)directMove.stars * baseScoreBonus/100); 
		int bonusCoinItemDuringGame = (int)bonusStarDuringGame; 
		int bonusCoinItemAndEnemy = ((int)directMove.totalItem * 100) + ((int)directMove.totalEnemyKill * 5); 

		int coin = (int)directMove.stars;
		int bonusCoin = bonusCoinAbilities + bonusCoinPerk + bonusCoinItemDuringGame; 
		int score = coin + bonusCoin; 

		int distanceScore = (int)(float)GetCurrentScore(); 
		int finalScore = bonusCoin + distanceScore; 

		controller.GameFinish(finalScore); 
		// Only a higher final score replaces the stored high score.
		if(SGStorage.HighScore < finalScore)
		{
			SGStorage.HighScore = finalScore; 
		} 
		// Coins awarded are stars plus bonus coins, counted apart from the score.
		AddCoin(score, "Finish Game"); 
		UIController.instance.ShowDialog("UIGameover", true); 
		if(Everyplay.IsRecordingSupported())
		{
			Everyplay.StopRecording(); 
		}
		UIController.instance.uiHolder.transform.FindChild("UIGameover").GetComponent<UIGameOver>().Init(distanceScore, (int)directMove.stars, finalScore, bonusCoin, (float)directMove.distance);
		if(DailyQuestComp.instance.qType == QuestType.Score)
		{
			DailyQuestComp.instance.IncreaseCurQuestState(finalScore); 
		}
		
		AnalyticsController.AnalyticsGameplay((int)(float)directMove.distance, cType.ToString(), score, candySeeking, timePlaying); 
	}

	/// <summary>
	/// Plays the full-energy sound once per full charge; UsingSkill resets isPlayWarning.
	/// </summary>
	private void FullEnergyWarning()
	{
        if(PlayerStats.instance.skillCharge >= 100 && !isPlayWarning)
        {
        	AudioManager.instance.PlaySound(AudioClipManager.instance.fxFullEnergy); 
        	isPlayWarning = true; 
        } 
	}

	/// <summary>
	/// Speed gate boost: 1.5 times the current speed for one second, so 40 becomes 60. It is
	/// skipped during super speed or another gate. If super speed starts within that second, the
	/// speed and flags are left to it, and ResetSuperSpeedSkill later clears ssSpeedEnable.
	/// </summary>
	public IEnumerator SpeedUpGate()
	{
		if(!superSpeedEnable && !ssSpeedEnable)
		{
			ssSpeedEnable = true; 
			float oriSpeed = directMove.speed; 
			directMove.speed *= 1.5f; 
			isOnSuperSpeed = true; 
			CameraOffSet.instance.FastForwardEffect(); 
			TransformToSuperSpeedEfect(); 
			
			// Plays only the first child of the speed-up effect; super speed plays two.
			for(int i = 0; i < 1; i++)
			{
				speedUpEffect.transform.GetChild(i).GetComponent<ParticleSystem>().Play();  
			}
			yield return new WaitForSeconds(1); 
			if(!superSpeedEnable)
			{
				ReturnToOriginSpeedEffect(); 
				isOnSuperSpeed = false; 
				directMove.speed = oriSpeed; 
				ssSpeedEnable = false; 
			}
		}
	}

	/// <summary>
	/// Bounces back to the lane held before the last swipe.
	/// </summary>
	public void SideCollision()
	{
		curDirectPos = preDirectPos; 
		moveDirectPos = curDirectPos; 
	}

	public TrailController trail; 
	private Vector3 trailVelocity; 
	private Transform trailHolder; 

	/// <summary>
	/// Rebuilds the trail under the current model's Trail holder after clearing the holder's
	/// children. With a name, the prefab at Prefaps/Trail/&lt;name&gt; replaces the old trail. The
	/// trail id comes from the ConfigTrail row whose column 1 matches: the last match wins, and the
	/// id is unchanged when none matches.
	/// </summary>
	public void SetTrail(string trailName)
	{
		trailHolder = curModel.GetComponentInChildren<FollowCharColComp>().transform.FindChild("Trail"); 

		Dictionary<int, string> configTrail = CSVReader.instance.ReadCsvFile("ConfigTrail"); 

		foreach(Transform item in trailHolder)
		{
			Destroy(item.gameObject); 
		}

		if(trail != null)
		{
			if(trailName == null)
			{
				trail.transform.SetParent(trailHolder);
			}
			else
			{
				string path = "Prefaps/Trail/" + trailName; 
				GameObject newTrail = Instantiate(Resources.Load(path) as GameObject); 
				newTrail.name = trailName; 
				newTrail.transform.SetParent(trailHolder); 
				newTrail.transform.localScale = Vector3.one; 
				newTrail.transform.localPosition = Vector3.zero; 
				newTrail.transform.localEulerAngles = Vector3.zero; 
				Destroy(trail.gameObject); 
				trail = newTrail.GetComponent<TrailController>(); 
			}
		}
		else
		{
			string path = "Prefaps/Trail/" + trailName; 
			GameObject newTrail = Instantiate(Resources.Load(path) as GameObject); 
			newTrail.name = trailName; 
			newTrail.transform.SetParent(trailHolder); 
			newTrail.transform.localScale = Vector3.one; 
			newTrail.transform.localPosition = Vector3.zero; 
			newTrail.transform.localEulerAngles = Vector3.zero; 
			trail = newTrail.GetComponent<TrailController>(); 
		}

		foreach(var item in configTrail)
		{
			string itemName = item.Value.Split(","[0])[1]; 
			if(itemName == trailName)
			{
				trail.trailId = item.Key; 
			}
		}
	}

	/// <summary>
	/// Prepares a new run. It puts the player, model and camera back to their start poses and
	/// undoes a mask with an instant swap. It restores speed, zeroes counters and charge, stops
	/// each timed item and returns to lane 3.
	/// </summary>
	public void ResetToBeginning()
	{
		transform.position = Vector3.zero; 
		directMove.transform.localPosition = Vector3.zero; 
		directMove.transform.localEulerAngles = Vector3.zero; 
		directMove.transform.parent.localPosition = new Vector3(0, 5, 0); 
        directMove.transform.parent.localEulerAngles = new Vector3(0, 90, 0); 
		directMove.StopGame(); 
		MainCameraController.instance.transform.position = new Vector3(18, 6, 1); 
		MainCameraController.instance.transform.eulerAngles = new Vector3(-10, -90, 0); 
		if(directMove.isOnMask)
		{
			StartCoroutine(Smoker(transfomChar, (int)cType, true, 0)); 
		}
		directMove.oriSpeed = ConfigGameplay.instance.originSpeed; 
		directMove.speed = PlayerStats.instance.oriSpeed; 
		directMove.totalItem = (ObscuredInt)0; 
		curDirectPos = 3; 
		preDirectPos = 3; 
		trail.gameObject.SetActive(true); 
		directMove.totalEnemyKill = (ObscuredInt)0; 
		directMove.skillCharge = 0; 
		deadCount = 0; 
		bonusStarDuringGame = 0; 
		timePlaying = 0; 
		candySeeking = 0; 
		isUseVideoRevive = false; 
		OnGodMode = false;
		magnetEnable = false;
		godModeEnable = false;
		superSpeedEnable = false;
		doubleStarEnable = false;
		bigStarEnable = false;
		skillChargeEnable = false;
		itemSuperSppedEnable = false;
		// Stopping the running item coroutines keeps them from reaching their end steps partway
		// into the next run.
		StopBigStar();
		StopGod();
		StopDoubleStar();
		StopMagnet();
		StopSkillCharge();
		ResetShieldSkill();
		ResetSuperSpeedSkill(); 
		directMove.distance = (ObscuredFloat)0; 
		directMove.stars = (ObscuredInt)0; 
		AllSkillTurn(false); 
		ReturnToOriginSpeedEffect(); 
		skyStar.SetActive(false); 
		moveDirectPos = 3; 
		ResetMover(); 
	}

	public void SetSkin(string skinName)
	{
		StartCoroutine(SettingSkin(skinName)); 
	}

	/// <summary>
	/// Polls every 0.1 seconds until the current model has a SkinnedMeshRenderer. A skin missing
	/// from storage, or stored at 0 or below, falls back to Default.
	/// </summary>
	private IEnumerator SettingSkin(string skinName)
	{
		SkinnedMeshRenderer mesh = null; 
		while(mesh == null)
		{
			mesh = curModel.GetComponentInChildren<SkinnedMeshRenderer>(); 
			yield return new WaitForSeconds(0.1f); 
		}

		int id = 0; 
		if(!SGStorage.Skins.TryGetValue(curModel.name + skinName, out id))
		{
			skinName = "Default"; 
		}

		if(id <= 0)
		{
			skinName = "Default"; 
		}

		// curModel's name must be a character key in charactersSkin.
		mesh.material.SetTexture("_MainTex", charactersSkin[curModel.name][skinName].skinTexture); 
	}

	/// <summary>
	/// Shows the camera's first child for 3 seconds.
	/// </summary>
	public IEnumerator PoisonGas()
	{
		MainCameraController.instance.transform.GetChild(0).gameObject.SetActive(true); 
		yield return new WaitForSeconds(3); 
		MainCameraController.instance.transform.GetChild(0).gameObject.SetActive(false); 
	}

	public void GodMode()
	{
		OnGodMode = !OnGodMode; 
	}

	/// <summary>
	/// An equal amount counts as enough.
	/// </summary>
	public bool CheckIfEnoughCoin(int coin)
	{
		if(Coin >= coin)
		{
			return true; 
		}
		else
		{
			return false; 
		}
	}

	/// <summary>
	/// Writes straight to stored gold through Coin and reports the source to analytics.
	/// </summary>
	public void AddCoin(int amount, string source)
	{
		Coin += amount; 
		AnalyticsController.AnalyticsStarSeeking(source, amount); 
	}

	public void MinusCoin(int amount, string source)
	{
		Coin -= amount; 
		AnalyticsController.AnalyticsStarSpending(source, amount); 
	}

	/// <summary>
	/// Stored gold, kept as an ObscuredInt.
	/// </summary>
	public ObscuredInt Coin
	{
		get{return SGStorage.Gold; }
		set{SGStorage.Gold = value; }
	}

	public int gachaEgg
	{
		get {return SGStorage.GachaEgg; }
		set {SGStorage.GachaEgg = value; }
	}

	/// <summary>
	/// Animation speed follows base speed relative to the jump speed, clamped to 0.9–1.3: 60 over
	/// 50 gives 1.2, while 80 over 50 is held at 1.3.
	/// </summary>
	private void SpeedCalculate()
	{
		curAnimSpeed = Mathf.Clamp((PlayerStats.instance.oriSpeed/ConfigGameplay.instance.speedJumpUpDown), 0.9f, 1.3f);
	}

	private float defaultResX = 449f;
	private float defaultResY = 673f;

}
