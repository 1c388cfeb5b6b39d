/*
 * A trail shop panel that builds one toggle button per row of the trail config, previews the
 * selected trail, shows its price and unlocks it by spending coins or gems. Rows are
 * comma-separated: field 1 is the trail name and resource name, 2 a coin price or string index, 3
 * a gem price or "IAP", 5 "TRUE" for in-game pricing. Buttons are named by config id, and a click
 * parses that name back into the id passed to Init, which rebuilds the preview and buttons. Unlock
 * state lives in SGStorage.Trails, and the chosen trail name in PlayerPrefs "CurrentTrail".
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using DG.Tweening;

using System;

public class UITrail : MonoBehaviour {
	public UIShop main;
	public RectTransform scroll;
	public GameObject trailBtn;

	public Transform trailReview;
	//
	public Text priceText;
	public Image iconPrice;

	public GameObject btnBuy, btnSelected;
	public Text lblAltText;
		
	/// <summary>
	/// Falls back to "Default" when no trail has been saved.
	/// </summary>
	public string CurrentTrailName {
		get { 
			return PlayerPrefs.GetString("CurrentTrail", "Default");
		}
	}
	private int _currentSelectedId;
	/// <summary>
	/// Maps a trail id to its raw config row; Awake must fill it before Start builds buttons.
	/// </summary>
	private Dictionary<int,string> trailConfig = new Dictionary<int,string>();
	void Awake(){
		trailConfig = CSVReader.instance.ReadCsvFile("ConfigTrail");
	}

	// Use this for initialization
	void Start () {
		InitButton();
	}

	void OnEnable () {
		// Returns early outside play mode, so no toggle is touched in the editor.
		if (!Application.isPlaying) {
			return;
		}

		foreach (RectTransform t in scroll) {
			var tog = t.GetComponent<Toggle> ();
			if (tog) {
				tog.isOn = false;
			}
		}

		// An unknown trail name gives id -1, which is looked up as a child named "-1".
		var current = scroll.FindChild (GetTrailIdByName(CurrentTrailName) + string.Empty);
		if (current) {
			var toggle = current.GetComponent<Toggle>();
			if (toggle) {
				toggle.isOn = true;
			}
		}
	}
		/// <summary>
		/// A toggle fires when turned off too; only turning on reloads, so deselecting the old
		/// toggle does nothing. The object's name must parse as an int.
		/// </summary>
		public void OnTrailClick(GameObject trail){
			if (!trail) {
				return;
			}

			var toggle = trail.GetComponent<Toggle> ();
			if (toggle && !toggle.isOn) {
				return;
			}

			_currentSelectedId = int.Parse (trail.name);
			Init (_currentSelectedId);
		}

	/// <summary>
	/// Buttons are named by config key so OnTrailClick can recover the id; the one matching the
	/// saved trail is clicked to load the preview, then OnEnable syncs toggle states.
	/// </summary>
	public void InitButton(){
		foreach(var pair in trailConfig){
			GameObject newTrail = Instantiate(trailBtn);
			newTrail.transform.SetParent(this.scroll);
			newTrail.transform.localScale=Vector3.one;
			newTrail.transform.localPosition=Vector3.zero;
			newTrail.name=pair.Key.ToString();
			
			string [] cfg = pair.Value.Split(new char[]{','});
			//Icon load
			string iconPath = "Texture/TrailIcon/"+cfg[1];
			// A missing sprite leaves the prefab's own icon.
			Sprite icon = Resources.Load<Sprite>(iconPath);
			if(icon!=null){
				Transform ic = newTrail.transform.FindChild("Icon");
				ic.GetComponent<Image>().sprite = icon;
			}
			
			if(cfg[1] == PlayerPrefs.GetString ("CurrentTrail", "Default")){
				OnTrailClick(newTrail);
			}
		}
		OnEnable ();
	}

	/// <summary>
	/// The coin price wins when above zero; a row with coin 0 and gem 50 spends 50 gems. A non-coin
	/// row with gem "IAP" opens the store's gem tab instead.
	/// </summary>
	public void OnBuyClick(){
		// get detail
		string[] cfg = GetConfig(_currentSelectedId);
		
		string name = GetConfigData(1, 0, cfg);
		string gem = GetConfigData(3, 0, cfg);
		string coin = GetConfigData(5, 0, cfg);
		bool isCoinType = coin == "TRUE";
		// Parsed before the IAP check, so field 2 must be numeric on every row.
		int priceCoin = int.Parse (GetConfigData (2, 0, cfg));
		
		if (!isCoinType && gem == "IAP") {
			main.OnShopClick ("Buy Trail Starter pack");
			main.iapShop.GetComponent<IAPShop>().OnGemTabClick();
			UIController.instance.HideDialog("UIMessage");
			return;
		}
		
		int priceGem = int.Parse (gem);
		
		if (priceCoin > 0) {
			//Tru tien coin
			if(PlayerControl.instance.CheckIfEnoughCoin(priceCoin)){
				PlayerControl.instance.MinusCoin(priceCoin, "Buy Trail");
				SetTrail(name, false);
				Init(_currentSelectedId);
				
				//track coin transaction
				AnalyticsController.AnalyticsTrail (name);
				SGStorage.Commit();
			}else{
				UIController.instance.ShowMessageDialog(new Callback((bool result) => {
					if(result){
						main.OnShopClick("Buy Trail");
						UIController.instance.HideDialog("UIMessage");
					}
					return true;
				}),true,GameController.instance.configStrings[93]);
			}
		} else {
			//Tru tien gem
			if(SGStorage.IsEnoughGem(priceGem)){
				SetTrail(name, false);
				Init(_currentSelectedId);
				
				AnalyticsController.AnalyticsTrail (name);
				SGStorage.SubGem(priceGem, "Buy Trail");
				SGStorage.Commit();
			}else{
				UIController.instance.ShowMessageDialog(new Callback((bool result) => {
					if(result){
						main.OnShopClick("Buy Trail");
						UIController.instance.HideDialog("UIMessage");
					}
					return true;
				}),true,GameController.instance.configStrings[50]);
			}
		}
	}

	/// <summary>
	/// Ids below 1 become 1, and "Default" is force-unlocked. A locked coin row shows a star and
	/// field 2 if it is above zero, else a gem icon and field 3; a non-coin row shows configStrings
	/// at index field 2. An unlocked trail becomes the player's trail and is saved.
	/// </summary>
	public void Init(int id){
		if (id <= 0) {
			id = 1;
		}
		this._currentSelectedId = id;

		// Clears the old preview so one model shows.
		foreach(Transform t in trailReview) {
			Destroy(t.gameObject);
		}

		string [] cfg = GetConfig(id);
		
		string name = GetConfigData(1, 0, cfg);
		string price = GetConfigData(2, 0, cfg);
		
		string gem = GetConfigData(3, 0, cfg);
		string coin = GetConfigData(5, 0, cfg);

		string modelPath = "Prefaps/Trail/"+name;
		if (name == "Default") {
			if(SGStorage.Trails.ContainsKey(name) == false || SGStorage.Trails[name] == 0){
				SetTrail(name, false);
			}
		}

		GameObject obj = Instantiate(Resources.Load(modelPath) as GameObject);
		obj.transform.SetParent(this.trailReview);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		bool isCoin = coin == "TRUE";
		iconPrice.gameObject.SetActive (isCoin);
		priceText.gameObject.SetActive (isCoin);
		lblAltText.gameObject.SetActive (!isCoin);
		
		if (!IsTrailUnlocked (name)) {
			int value = int.Parse (price);
			if (isCoin) {
				if (value > 0) {
					iconPrice.sprite = UIController.instance.starIcon;
					priceText.text = price;
				} else {
					iconPrice.sprite = UIController.instance.gemIcon;
					priceText.text = gem;
				}
			} else {
				lblAltText.text = GameController.instance.configStrings [value];
			}
		} else {
			PlayerControl.instance.SetTrail(name);
			
			PlayerPrefs.SetString("CurrentTrail",name);
		}
		
		bool isUnlocked = IsTrailUnlocked (name);
		btnSelected.SetActive (isUnlocked);
		btnBuy.SetActive (!isUnlocked);

	}

	string[] GetConfig(int id){
		string line = string.Empty;
		trailConfig.TryGetValue (id, out line);
		
		// Unknown ids or empty rows give null, which GetConfigData turns into empty strings.
		return string.IsNullOrEmpty (line) ? null : line.Split(new char[]{','});
	}
	
	/// <summary>
	/// A given cfg wins; id is read only when cfg is null. An index past the row's end gives an
	/// empty string.
	/// </summary>
	string GetConfigData(int dataIdx, int id = 0, string [] cfg = null){
		
		if (cfg == null)
			cfg = GetConfig (id);
		
		if (cfg != null && cfg.Length > dataIdx) {
			return cfg [dataIdx];
		}
		
		return string.Empty;
	}
	int GetTrailIdByName(string name){
		foreach (var pair in trailConfig) {
			var cfg = pair.Value.Split(new char[]{','});
			if(cfg[1] == name){
				return int.Parse(cfg[0]);
			}
		}
		
		return -1;
	}
	/// <summary>
	/// Only a stored 1 counts as unlocked; a missing key or 0 is locked.
	/// </summary>
	static bool IsTrailUnlocked(string trail){
		return SGStorage.Trails.ContainsKey (trail) && SGStorage.Trails[trail] == 1;
	}
	/// <summary>
	/// isLock true stores 0, false stores 1, adding the key if absent. Nothing is committed here;
	/// callers call SGStorage.Commit.
	/// </summary>
	public static void SetTrail(string trail, bool isLock){
		if (string.IsNullOrEmpty (trail)) {
			return;
		}

		if (SGStorage.Trails.ContainsKey (trail)) {
			SGStorage.Trails [trail] = isLock ? 0 : 1;
		} else {
			SGStorage.Trails.Add (trail, isLock ? 0 : 1);
		}
	}
}
