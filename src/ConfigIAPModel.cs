/*
 * Parses one comma-separated purchase config row into fields, and finds rows in the table that
 * ConfigManager loads on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConfigIAPModel{
 
	public int id;
	public string purchase_id;

	public int gold;
	public int gem;
	public decimal price;
	public bool isAllowOne;
	public int desc;

	public string trail;
	public int iconId;

	public ConfigIAPModel(string configRow) {
		if (String.IsNullOrEmpty(configRow)) {
			throw new UnityException("ConfigIAPModel: config record not found!");
		}
		
		// Columns are read by position: id, purchase id, gold, gem, price, allow-one flag, trail,
		// desc, icon id. A row with fewer than nine columns, or a bad number, throws.
		string[] arrayData = configRow.Split(new char[]{','});
		id = int.Parse(arrayData[0]);
		purchase_id = arrayData[1];

		gold = int.Parse(arrayData[2]);; 
		gem =  int.Parse(arrayData[3]); ;

		price = decimal.Parse(arrayData[4]);; 
		isAllowOne = bool.Parse(arrayData[5]);;
		trail = arrayData[6];
		desc = int.Parse(arrayData[7]);
		iconId = int.Parse(arrayData[8]);

	}

	public bool IsHasTrail {
		// Only the exact text "FALSE" means no trail; any other value, "false" included, counts as
		// a trail.
		get { return this.trail != "FALSE"; }
	}
	public static ConfigIAPModel GetItemById(int id){
		ConfigIAPModel result = null;
		ConfigManager.Instance.ConfigIAP.TryGetValue(id, out result);
		return result;
	}

	/// <summary>
	/// Scans every entry and returns the first match in dictionary order, or null.
	/// </summary>
	public static ConfigIAPModel GetItemByPurchaseId(string id){
		foreach (KeyValuePair<int, ConfigIAPModel>cr in ConfigManager.Instance.ConfigIAP) {
			if (cr.Value == null) {
				continue;
			}
			if (cr.Value.purchase_id == id) {
				return cr.Value;
			}
		}
		return null;
	}


}
