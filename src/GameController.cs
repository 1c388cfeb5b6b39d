/*
 * Runs one session of an endless runner as a singleton. Awake loads localized strings and CSV
 * configs, and Start loads the saved character and lays out the first road pieces. After that,
 * RoadReset recycles pieces from the current area's pool and chains each to the previous piece's
 * exit point. A repeating timer started in EndAnim only raises a flag; the next RoadReset acts on
 * it by placing a transition piece, flipping between area 1 (village fog) and area 2 (jungle fog),
 * and starting a fog blend that Update runs. ResetToBegining tears the run down and calls
 * BeginGame again; GameFinish saves and reports the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using DG.Tweening;
using CodeStage.AntiCheat.Detectors;

public class GameController : MonoBehaviour
{
	public const int maxLv = 20;
	/// <summary>
	/// Text keyed by numeric string id, then by language column, as returned by
	/// CSVReader.ReadConfigString; Awake reads only the "eng" or "vn" column.
	/// </summary>
	public Dictionary<int,Dictionary<string,string>> configStringLang = new Dictionary<int,Dictionary<string, string>>();
	/// <summary>
	/// Text for the selected language, filled once in Awake and read elsewhere by numeric id.
	/// </summary>
	public Dictionary<int,string> configStrings = new Dictionary<int,string>();
	public Dictionary<int,string> configCandnyRate = new Dictionary<int,string>();
	public Dictionary<int,string> configItem = new Dictionary<int,string>();
	public GameObject startRoad;
	/// <summary>
	/// Pool that RoadReset draws free pieces from: area1 while area is 1, otherwise area2.
	/// </summary>
	private GameObject[] currentAreaRoads;
	public GameObject mainPlayer;
	public GameObject[] area1;
	public GameObject[] area2;
	public GameObject[] area3;
	/// <summary>
	/// Common parent of every road piece; Start and RoadReset move pieces under it.
	/// </summary>
	public GameObject infitityObject;
	/// <summary>
	/// Most recently placed piece. Its RoadController.nextRoadPos sets where the next piece goes,
	/// so BeginGame must assign it before RoadReset runs.
	/// </summary>
	public GameObject preInstanceRoad;
	/// <summary>
	/// Transition pieces that RoadReset places instead of a random pick when an area change is
	/// pending.
	/// </summary>
	public GameObject road1To2, road2To1;
	public float timeChangeArea {get{return ConfigGameplay.instance.timeChangeArea;}}
	public bool isGameStart = false;
	/// <summary>
	/// Filled from configStrings ids 0 to 7 in Awake.
	/// </summary>
	public string[] bonusName = new string[8];
	/// <summary>
	/// Filled from configStrings ids 15 to 21 in Awake.
	/// </summary>
	public string[] itemInfos = new string[7];
	[HideInInspector]
	public int curFeatureTutStep = 1;

	public static GameController instance = null;
	int charType;

	public MainMenu mainUI;

	public bool canResumeGame = false;

	public Material skyboxVillage;
	public Color villageFog, jungleFog;
	/// <summary>
	/// True while Update blends the fog toward the current area's colour; set when the area changes
	/// and on reset.
	/// </summary>
	bool isChangeFog = false;

	public bool isOnlineGame = false;

	public bool isTutorialOn = false;
    [HideInInspector]
    public bool featureTutorial = false;

	/// <summary>
	/// ReportScore keeps this value and the countdown below it so it sends a changed score at most
	/// once every 3 seconds.
	/// </summary>
	int _lastReportedScore = 0;
	float _reportInterval = 0;

	/// <summary>
	/// Either 1 or 2. RoadReset flips it when it uses a transition piece, and ResetToBegining sets
	/// it back to 1.
	/// </summary>
	public int area = 1;

    [HideInInspector]
    public bool isFreeGacha = false;
    [HideInInspector]
    public int numOfFreeGacha = 0;

	/// <summary>
	/// Set while CheckInternetConnectionAndStart runs, so a second call made during the ping does
	/// nothing.
	/// </summary>
	private bool _isCheckingConnection = false;

	void Awake()
	{
		Application.targetFrameRate = 60;

		// The string tables load before instance is assigned, so nothing here relies on instance
		// being set.
		configStringLang = CSVReader.instance.ReadConfigString("ConfigStrings");
		instance = this; 


		//string language
		bool isEng = (PlayerPrefs.GetInt("Language",0)==0?true:false);
		if(isEng)
		{
			foreach(var s in configStringLang)
			{
				configStrings.Add(s.Key,s.Value["eng"]);
			}
		}
		else
		{
			foreach(var s in configStringLang)
			{
				configStrings.Add(s.Key,s.Value["vn"]);
			}
		}

		// Runs once per install: FirstTimePlaySetting stores FirstTimePlay as 1.
		if(PlayerPrefs.GetInt("FirstTimePlay", 0) == 0)
			FirstTimePlaySetting();

		// Only within the first 3 seconds after launch, so isReplay is cleared on a cold start but
		// not when this object is created again later in the session.
		if(Time.realtimeSinceStartup < 3)
			PlayerPrefs.SetInt("isReplay", 0);
 
		configCandnyRate = CSVReader.instance.ReadCsvFile("ConfigCandyRate");
		configItem = CSVReader.instance.ReadCsvFile("ConfigItems");

		// Restores normal speed in case the previous scene left time scaled or paused.
		Time.timeScale = 1;

		for(int i = 0; i < bonusName.Length; i++)
		{
			bonusName[i] = configStrings[i];
		}

		// Maps item slots 0 to 6 onto string ids 15 to 21; a missing id throws
		// KeyNotFoundException.
		int index = 15;
		for(int i = 0; i < 7; i++)
		{
			itemInfos[i] = configStrings[index];
			index ++;
		}

		if(Advertisement.isSupported)
		{

		}

		if(NextpeerController.IsSupport)
		{
			Nextpeer.DidTournamentStartWithDetails += OnNextPeerStart;
			Nextpeer.DidTournamentEnd += OnNextPeerEnd;
		}

		// When the detector fires, the callback shows a message dialog, and confirming it quits
		// the application.
		ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
	}

	void OnObscuredTypeCheatingDetected() {
		UIController.instance.ShowMessageDialog((bool call)=>{
			if (call)
				Application.Quit();
			return true;
		}, false, "Gotcha, nasty cheater!");
	}

	/// <summary>
	/// FindObjectsOfType returns only active objects, so UI that is inactive now gets no sound or
	/// depth component. Each component is added only when absent, so calling this again changes
	/// nothing on objects already handled. Toggles get a sound but no UIDepth.
	/// </summary>
	public void SetButtonSound() {
		Button[] btns = (Button[]) FindObjectsOfType(typeof(Button));
		foreach(Button bt in btns)
		{
			if(bt.GetComponent<ButtonSound>() == null)
			{
				bt.gameObject.AddComponent<ButtonSound>();
			}
			if(bt.GetComponent<UIDepth>() == null)
			{
				bt.gameObject.AddComponent<UIDepth>();
			}
		}

		Toggle[] toggles = (Toggle[]) FindObjectsOfType(typeof(Toggle));
		foreach(Toggle tg in toggles)
		{
			if(tg.GetComponent<ButtonSound>() == null)
			{
				tg.gameObject.AddComponent<ButtonSound>();
			}
		}
	}

	/// <summary>
	/// Reloads player data for the stored CharType without the level check that LoadGame applies.
	/// </summary>
	public void ChangeCharacter()
	{
		charType = PlayerPrefs.GetInt("CharType", 0);
		PlayerControl.instance.LoadPlayerData(charType);
	}

	void OnPointerClick(PointerEventData eventData)
	{
		
	}

	/// <summary>
	/// LoadGame has to run before BeginGame, because BeginGame plays an animation on the model that
	/// LoadPlayerData sets up. The area pieces are moved under infitityObject so that every piece
	/// shares one parent.
	/// </summary>
	void Start () 
	{
		
		LoadGame ();
		SetButtonSound();

		startRoad.transform.SetParent (infitityObject.transform);
		foreach (var v in area1) {
			v.transform.parent = infitityObject.transform;
		}
		foreach (var v in area2) {
			v.transform.parent = infitityObject.transform;
		}
		RenderSettings.skybox = skyboxVillage;
		
		BeginGame ();


	}
	
	/// <summary>
	/// Lays out the opening road: startRoad at the origin, then area1[1] and area1[2], each placed
	/// at the previous piece's nextRoadPos. area1[0] is not placed here.
	/// </summary>
	void BeginGame()
	{
		currentAreaRoads = area1;

		// The Tutorial preference defaults to 1, so a first run starts in the tutorial.
		// featureTutorial can only be switched on here, never off.
		isTutorialOn = ((PlayerPrefs.GetInt ("Tutorial", 1) == 0) ? false : true);
        if (!featureTutorial)
            featureTutorial = isTutorialOn;

		if (isTutorialOn) {
			MainMenu.instance.HideBtn ();
		}
		else
			MainMenu.instance.ShowBtn ();
		
		for(int i = 0; i < 3; i++)
		{
			if(i == 0)
			{
				GameObject road = startRoad;
				if(!road.activeSelf)
					road.SetActive(true);
				road.transform.localPosition = Vector3.zero;

				road.GetComponent<RoadController>().isInScene = true;
				preInstanceRoad = road;

				road.GetComponent<RoadController>().StartCheckInvoke();

			}
			else
			{
				if(!area1[i].activeSelf)
					area1[i].SetActive(true);

				if(preInstanceRoad != null)
					area1[i].transform.position = preInstanceRoad.GetComponent<RoadController>().nextRoadPos.position;
				else
					area1[i].transform.localPosition = new Vector3(0,0,0);

				area1[i].GetComponent<RoadController>().isInScene = true;
				area1[i].GetComponent<RoadController>().StartCheckInvoke();
					
				preInstanceRoad = area1[i];

				// Outside the tutorial both chained pieces get a platform; in the tutorial only
				// the first piece after startRoad (i == 1) does.
				if(!isTutorialOn)
				{
					RandomGeneratePlatform.instance.PutPlatformToScene(
						area1[i].transform.position,
						area1[i].GetComponent<RoadController>()
						);
				}
				else
				{
					if(i == 1)
						RandomGeneratePlatform.instance.PutPlatformToScene(
						area1[i].transform.position,
						area1[i].GetComponent<RoadController>()
						);
				}
				
				
			}
		}

		// The clip name is the model's name plus "_Introduce", so each character model needs a
		// clip with that name.
		PlayerControl.instance.directMove.curModel.GetComponent<Animation>().Play(PlayerControl.instance.directMove.curModel.name + "_Introduce");
	}

	bool isChangeRoad = false;
	/// <summary>
	/// InvokeRepeating from EndAnim calls this. It only sets the flag; the area actually changes on
	/// the next RoadReset, which also clears the flag.
	/// </summary>
	void ChangeRoadType()
	{
		isChangeRoad = true;
	}

	void TestEvent()
	{
	}

	void Update()
	{
		// Each frame moves deltaTime/10 of the remaining difference; at 60 fps that is about 0.17
		// percent per frame. Blending continues until the fog colour compares equal to the target.
		if(isChangeFog)
		{
			if(area == 1)
			{
				RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, villageFog, Time.deltaTime/10);
				if(RenderSettings.fogColor == villageFog)
					isChangeFog = false;
			}
			else
			{
				RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, jungleFog, Time.deltaTime/10);
				if(RenderSettings.fogColor == jungleFog)
					isChangeFog = false;
			}
		}

		// Escape pauses during a run (not in the tutorial) and otherwise asks to quit the app; while
		// the game wall is open it is left to MainMenu, which closes the wall.
		if (Input.GetKeyUp (KeyCode.Escape) && !MainMenu.instance.Bee7GameWall.GameWallVisible) {
			// inGameBtn being active means a run is in progress; during the tutorial Escape does
			// nothing then.
			if (MainMenu.instance.inGameBtn.activeSelf) {
				if (!this.isTutorialOn) {
					UIController.instance.ShowDialog ("UIPause", true);
				}
			} else {
				// The dialog text is configStrings[218]; a confirming answer quits the
				// application.
				UIController.instance.ShowMessageDialog ((bool result) => {
					if (result) {
						Application.Quit ();
					}
					return true;
				}, true, instance.configStrings [218]);
			}
		}
	}

	
	/// <summary>
	/// Moves one piece to the end of the road. Candidates are pieces of the current area that are
	/// not in the scene and are not start pieces; cross-road pieces are left out during the
	/// tutorial. Random.Range with ints excludes the upper bound, so index lies in [0,
	/// roads.Count). When no area change is pending, at least one candidate must exist, or
	/// roads[index] throws.
	/// </summary>
	public void RoadReset(GameObject road)
	{
		GameObject nextRoad = null;

		if(area == 1)
		{
			currentAreaRoads = area1;
		}
		else {
			currentAreaRoads = area2;
		}

		// Null is accepted so a caller can request a piece without freeing one. A freed piece's
		// platform goes back to the pool (PlatformComp becomes available when disabled).
		if(road != null)
		{
			road.GetComponent<RoadController>().isInScene = false;
			if(road.GetComponent<RoadController>().curPlf != null)
				road.GetComponent<RoadController>().curPlf.SetActive(false);
			road.GetComponent<RoadController>().curPlf = null;
		}
		List<GameObject> roads = new List<GameObject> ();
		foreach (var g in currentAreaRoads) {
			if (g.GetComponent<RoadController> ().isInScene == false && !g.GetComponent<RoadController>().isStartRoad) {
				if (isTutorialOn) {
					if (!g.GetComponent<RoadController> ().isCrossRoad) {
						roads.Add (g);
					}
				} else {
					roads.Add (g);
				}
			}
		}

		int index = UnityEngine.Random.Range (0, roads.Count);

		// With a change pending, the transition piece for the current area is used whatever the
		// random pick was, and area flips before the pool is chosen again. For example, area 1
		// places road1To2 and sets area to 2, so the next call draws from area2.
		if (!isChangeRoad) {
			nextRoad = roads [index];	
		} else {
			nextRoad = (area == 1) ? road1To2 : road2To1;
			isChangeRoad = false;
			area = (area == 1)? 2: 1;
			isChangeFog = true;
		}

		if(nextRoad.transform.parent != infitityObject.transform)
			nextRoad.transform.SetParent(infitityObject.transform);
		// Copying both position and rotation from the previous exit point joins the pieces end to
		// end, turns included.
		nextRoad.transform.position = preInstanceRoad.GetComponent<RoadController>().nextRoadPos.position;
		nextRoad.transform.eulerAngles = preInstanceRoad.GetComponent<RoadController>().nextRoadPos.eulerAngles;
		if(!nextRoad.activeSelf)
			nextRoad.SetActive(true);

		nextRoad.GetComponent<RoadController>().isInScene = true;
		nextRoad.GetComponent<RoadController>().StartCheckInvoke();

		RandomGeneratePlatform.instance.PutPlatformToScene (nextRoad.transform.position, nextRoad.GetComponent<RoadController> (), false);
		// The piece just placed becomes the anchor for the next call.
		preInstanceRoad = nextRoad;
	}

	/// <summary>
	/// Returns to the menu state and rebuilds the road. Cancelling ChangeRoadType first keeps the
	/// timer from flagging an area change while the road is rebuilt. Every area piece is
	/// deactivated and marked out of scene before BeginGame, so the pool starts empty of placed
	/// pieces.
	/// </summary>
	public void ResetToBegining()
	{
		SwipeControl.instance.Reset ();
		ConfigGameplay.instance.Reset ();
		MainMenu.instance.inGameBtn.SetActive (false);
		MainMenu.instance.menuBtn.SetActive (true);
		PlayerControl.instance.ResetToBeginning ();
		MainMenu.instance.ChangePauseBtnState (false);
		MaterialController.instance.Reset();
		CancelInvoke ("ChangeRoadType");

		foreach (var cd in MainMenu.instance.CdArr) {
			cd.SetActive(false);
		}

		// Reset clears the pending area change and the area, and blends the fog back toward the
		// village's, before the pieces are disabled and rebuilt by BeginGame.
		this.isChangeRoad = false;
		area = 1;
		isChangeFog = true;
		RandomGeneratePlatform.instance.ResetToBeginning ();
		isGameStart = false;
		foreach (var g in area1) {
			g.gameObject.SetActive (false);
			g.GetComponent<RoadController> ().isInScene = false;
		}
		foreach (var g in area2) {
			g.GetComponent<RoadController> ().isInScene = false;
			g.gameObject.SetActive (false);
		}
		BeginGame();
		AudioManager.instance.PlayMusic ();
	}

	/// <summary>
	/// StopAllCoroutines stops only coroutines started on this component, such as
	/// CheckInternetConnectionAndStart and the HideObject coroutines that DisableAllPlatform
	/// starts. The player is moved under this object for the run.
	/// </summary>
	public void StartGame()
	{
		StopAllCoroutines ();
		PlayerControl.instance.GetComponent<Animation> ().Play ("StartGameAnim");
		mainPlayer.transform.SetParent (this.transform);
		isGameStart = true;
		MainMenu.instance.menuBtn.SetActive(false);
		this.mainUI.inGameBtn.SetActive (true);
		PlayerStats.instance.StartGame ();

		// During the tutorial the pause button stays in its disabled state.
		if(!isTutorialOn)
			MainMenu.instance.ChangePauseBtnState (true);

		MaterialController.instance.SetCurve();
	}

	/// <summary>
	/// Starts active play after the intro. Control is enabled, then platform generation starts, or
	/// the tutorial sequence when the tutorial is on. timeChangeArea is read once here: with a
	/// value of 60, ChangeRoadType fires at 60 s, 120 s and so on until ResetToBegining cancels it.
	/// </summary>
	public void EndAnim()
	{
		PlayerControl.instance.canControl = true;
		PlayerControl.instance.directMove.curModel.GetComponent<Animation>().Play(PlayerControl.instance.directMove.curModel.name + "_Move");
		if(!isTutorialOn)
		{
			RandomGeneratePlatform.instance.StartGame ();
		}
		else
		{
			PlayerStats.instance.Tutorial();
			GetComponent<Animation>().Play("Tutorial");
		}
		PlayerControl.instance.speedEffect.transform.parent.gameObject.SetActive(true);
		InvokeRepeating ("ChangeRoadType", timeChangeArea, timeChangeArea);
		ConfigGameplay.instance.StartRaiseRate ();

		MainMenu.instance.SetupBeatScore();
	}

	/// <summary>
	/// Saves before anything else, so progress is kept even if the later calls fail. When the
	/// validation callback reports success, the death report waits until the upload's callback;
	/// otherwise the report goes at once. In both cases the report is sent only for an online game.
	/// </summary>
	public void GameFinish(int collectedCoins)
	{
		SaveGame();

		MiteNixModule.ValidateAndAuthorizeResult((rs)=>{
			if(rs){
                MiteNixModule.UploadGameData((cb)=>{
                    if (isOnlineGame)
                        NextpeerController.OnDeath((uint)collectedCoins);
                });
            } else
                if (isOnlineGame)
                NextpeerController.OnDeath((uint)collectedCoins);

		});

	}

	/// <summary>
	/// Skipped during the first second of Time.time, so a pause event at startup shows no dialog.
	/// On resume, the pause dialog opens only when the main menu is active, a run is in progress
	/// and the tutorial is off.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if(Time.time < 1)
			return;

		if(!isPause && MainMenu.instance.gameObject.activeSelf)
		{
			if(MainMenu.instance.inGameBtn.activeSelf && !isTutorialOn)
			{
				UIController.instance.ShowDialog("UIPause", true);
			}
		}
	}

	

	/// <summary>
	/// Commit comes before Save, so the state committed here is what gets written.
	/// </summary>
	public void SaveGame()
	{
		SGStorage.Commit();
        SGStorage.Save();
	}

	/// <summary>
	/// Uses the stored character only if its enum name has an entry in SGStorage.charactersLevel
	/// with a level above 0; otherwise it falls back to type 0 and stores that choice. When the
	/// item store is empty, it seeds one of each ItemType value from 0 up to, but not including,
	/// the last name. For example, 5 enum names give items 0 to 3 one each.
	/// </summary>
	public void LoadGame()
	{
		charType = PlayerPrefs.GetInt ("CharType", 0);
		if(!SGStorage.charactersLevel.ContainsKey(((CharacterType)charType).ToString()))
		{
			PlayerPrefs.SetInt("CharType", 0);
			charType = 0;
		}
		else
		if(SGStorage.charactersLevel[((CharacterType)charType).ToString()] <= 0)
		{
			PlayerPrefs.SetInt("CharType", 0);
			charType = 0;
		}
		
		PlayerControl.instance.LoadPlayerData (charType);

		string skin = PlayerPrefs.GetString("CurrentSkin", "Default");
		PlayerControl.instance.SetSkin(skin);

		if(SGStorage.Items.Count <= 0)
		{
			int count = System.Enum.GetNames(typeof(ItemType)).Length-1;
			for(int i = 0; i < count; i++)
			{
				SGStorage.Items.Add(((ItemType)i).ToString(), 1);
			}
		}
	}

	/// <summary>
	/// DateTime.Now is local time, so the result includes the device's UTC offset; the minutes are
	/// truncated to an int.
	/// </summary>
	public int MinuteSince1970() 
	{
		System.DateTime timeBase = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		return (int)System.DateTime.Now.Subtract(timeBase).TotalMinutes;
	}

	/// <summary>
	/// Removes the same two tournament handlers that Awake added, and clears instance so later
	/// accesses of GameController.instance find no destroyed controller.
	/// </summary>
	void OnDestroy() 
	{
		SaveGame();

		if(NextpeerController.IsSupport)
		{
			Nextpeer.DidTournamentStartWithDetails -= OnNextPeerStart;
			Nextpeer.DidTournamentEnd -= OnNextPeerEnd;
		}

		instance = null;
	}

	/// <summary>
	/// Meant to be called every frame. The countdown uses unscaled time, so changes to timeScale do
	/// not stall it, and the clamp holds it at 0 rather than letting it go negative. A score is
	/// sent only when the countdown is at 0 and the value differs from the last one sent. Each send
	/// waits 3 s, which is about 180 frames at 60 fps.
	/// </summary>
	public void ReportScore(int coins)
	{
		_reportInterval -= Time.unscaledDeltaTime;
		_reportInterval = Mathf.Clamp(_reportInterval, 0, float.MaxValue);
		if(_reportInterval == 0 && _lastReportedScore != coins)
		{
			NextpeerController.ReportCurrentPoint((uint)coins);
			_lastReportedScore = coins;
			_reportInterval = 3.0f;
		}
	}

	public void StartGameWithNextpeer() {
		
		StartCoroutine (CheckInternetConnectionAndStart ());
	}

	/// <summary>
	/// For every active platform in both pools, each child under objectHolder tagged Enemy or
	/// Obstruction gets its HideObject coroutine started, searching its own components first and
	/// then its children's. totalEnemyKill goes up for each tagged child even when neither
	/// component is found. The coroutines run on this component, so StartGame's StopAllCoroutines
	/// would end them.
	/// </summary>
	public void DisableAllPlatform()
	{
		foreach(GameObject g in RandomGeneratePlatform.instance.platformsVillage)
		{
			if(g.activeSelf)
			{
				foreach(Transform object_Transform in g.GetComponent<PlatformComp>().objectHolder)
				{
					if(object_Transform.gameObject)
					{
						if(object_Transform.gameObject.tag == "Enemy")
						{
							if(object_Transform.gameObject.GetComponent<EnemyControl>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponent<EnemyControl>().HideObject());
							else if(object_Transform.gameObject.GetComponentInChildren<EnemyControl>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponentInChildren<EnemyControl>().HideObject());

							PlayerStats.instance.totalEnemyKill ++;
						}
						if(object_Transform.gameObject.tag == "Obstruction")
						{
							if(object_Transform.gameObject.GetComponent<ObstructionComp>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponent<ObstructionComp>().HideObject());
							else if(object_Transform.gameObject.GetComponentInChildren<ObstructionComp>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponentInChildren<ObstructionComp>().HideObject());

							PlayerStats.instance.totalEnemyKill ++;
						}
					}
				}
			}
		}

		foreach(GameObject g in RandomGeneratePlatform.instance.platformsJungle)
		{
			if(g.activeSelf)
			{
				foreach(Transform object_Transform in g.GetComponent<PlatformComp>().objectHolder)
				{
					if(object_Transform.gameObject)
					{
						if(object_Transform.gameObject.tag == "Enemy")
						{
							if(object_Transform.gameObject.GetComponent<EnemyControl>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponent<EnemyControl>().HideObject());
							else if(object_Transform.gameObject.GetComponentInChildren<EnemyControl>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponentInChildren<EnemyControl>().HideObject());

							PlayerStats.instance.totalEnemyKill ++;
						}
						if(object_Transform.gameObject.tag == "Obstruction")
						{
							if(object_Transform.gameObject.GetComponent<ObstructionComp>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponent<ObstructionComp>().HideObject());
							else if(object_Transform.gameObject.GetComponentInChildren<ObstructionComp>() != null)
								StartCoroutine(object_Transform.gameObject.GetComponentInChildren<ObstructionComp>().HideObject());

							PlayerStats.instance.totalEnemyKill ++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// When NextpeerController.IsSupport is true, it pings a host, checking every 0.1 s for up to
	/// about 3 s, or about 30 checks. A reply launches the online session; no reply clears
	/// isOnlineGame and starts an ordinary game. Without support it starts an ordinary game at
	/// once.
	/// </summary>
	IEnumerator CheckInternetConnectionAndStart()
	{
		if(!_isCheckingConnection) {
			_isCheckingConnection = true;
			if (NextpeerController.IsSupport) {

		
				int retries = 0;
				float timeOut = 3.0f;
				Ping ping = new Ping ("8.8.8.8");
				while (!ping.isDone && timeOut > 0) {
					if (ping.isDone)
						break;

					if (timeOut <= 0)
						break;

					yield return new WaitForSeconds (0.1f);

					timeOut -= 0.1f;
					retries++;

				}

				if (ping.isDone) {
					NextpeerController.LaunchNextpeer ();
				} else {
					isOnlineGame = false;
					StartGame ();
				}

				AnalyticsController.AnalyticsMultiplay ();

			} else {
				StartGame ();
			}
			_isCheckingConnection = false;
		}
		yield return 0;
	}

	/// <summary>
	/// The game-over dialog is hidden and the road rebuilt before StartGame, so the tournament run
	/// begins from a fresh layout.
	/// </summary>
	void OnNextPeerStart(NPTournamentStartDataContainer container)
	{
		UIController.instance.HideDialog ("UIGameover");
		this.ResetToBegining ();
		this.StartGame ();
	}

	void OnNextPeerEnd()
	{
		
	}

	/// <summary>
	/// Stores 1 under the Laku character's enum name, then sets FirstTimePlay so that Awake does
	/// not run this again.
	/// </summary>
	void FirstTimePlaySetting() {
		PlayerPrefs.SetInt(CharacterType.Laku.ToString(), 1);
		PlayerPrefs.SetInt("FirstTimePlay", 1);
	}
}
