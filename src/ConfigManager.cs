/*
 * A lazily created singleton. On first access, ConfigIAP reads the "ConfigIAP" CSV and wraps each
 * row in a ConfigIAPModel under the reader's integer key; later calls return that same dictionary.
 */
using System.Collections.Generic;

public class ConfigManager {

	private static ConfigManager _instance;

	private volatile Dictionary<int,ConfigIAPModel> _configIAP;

	private ConfigManager() {
	 
	}

	public static ConfigManager Instance {
		get {
			if  (_instance == null) {
					_instance = new ConfigManager(); }
			return _instance;
		}
	}

	public Dictionary<int,ConfigIAPModel> ConfigIAP {
		get {
			if(_configIAP == null){
				Dictionary<int, string> originConfig = CSVReader.instance.ReadCsvFile("ConfigIAP");
				_configIAP = new Dictionary<int, ConfigIAPModel>();
				foreach(KeyValuePair<int,string> cr in originConfig){
					_configIAP.Add(cr.Key, new ConfigIAPModel(cr.Value));
				}
			}
			return _configIAP;
		}
	}
}
