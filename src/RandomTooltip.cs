/*
 * Puts a random tooltip into a Text each time the component is enabled during play. The tooltip
 * table, keyed by integer id and then by language column, is read once through CSVReader. Reload
 * turns it into an id-to-text cache for GameConst.Language and does nothing while that language is
 * unchanged. GetString runs Reload before each lookup, so a language switch takes effect on the
 * next lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use this in scenes only.
/// </summary>
[RequireComponent(typeof(Text))]
public class RandomTooltip : MonoBehaviour
{
	private static Language _currentLoadedLang = Language.None;

    private static Dictionary<int, Dictionary<string, string>> _strings;
    private static Dictionary<int, Dictionary<string, string>> Strings
    {
        get
        {
            if (_strings == null)
            {
                _strings = CSVReader.instance.ReadConfigString("ConfigTooltipStrings");
            }

            // A failed read leaves an empty table cached, so the config is not read again and
            // Count stays 0.
            if (_strings == null)
            {
                _strings = new Dictionary<int, Dictionary<string, string>>();
            }

            return _strings;
        }
    }

	// mapping string by lang or any change in game, use to render string in view (or even cache)
    private static Dictionary<int, string> _mappedStrings;
    private static Dictionary<int, string> MappedStrings
    {
        get
        {
            if (_mappedStrings == null)
            {
                _mappedStrings = new Dictionary<int, string>();
            }
            return _mappedStrings;
        }
    }

	// call Reload() when LANGUAGE change
	public static void Reload()
	{
		// The None start value makes the first call build the cache.
		if (_currentLoadedLang == GameConst.Language)
		{
			return;
		}

		MappedStrings.Clear();

		// map based on language setting
		if (GameConst.Language == Language.English)
		{
			foreach (var pair in Strings)
			{
				// The trimmed text is written back into the shared table. Every row needs this
				// column, or the lookup throws.
				pair.Value["eng"] = pair.Value["eng"].Trim(new [] {'"'});
				MappedStrings.Add(pair.Key, pair.Value["eng"]);	
			}
		}
		else
		{
			foreach (var pair in Strings)
			{
				pair.Value["vn"] = pair.Value["vn"].Trim(new [] {'"'});
				MappedStrings.Add(pair.Key, pair.Value["vn"]);	
			}
		}

		// done
		_currentLoadedLang = GameConst.Language;
	}

    public static string GetString(int id)
    {
        Reload();

        string strRs = string.Empty;
        // mapped key <=> string id
        if (!MappedStrings.TryGetValue(id, out strRs))
        {
            // An unknown id 7 yields "(7)".
            strRs = "(" + id + ")";
        }

        return strRs;
    }

    public Text lblTooltip;

    private void Awake()
    {
        // setup required text ui for rendering!
        if (!lblTooltip)
        {
            lblTooltip = GetComponent<Text>();
        }
    }

    private void OnEnable()
    {
        if (!lblTooltip || !Application.isPlaying) return;

        lblTooltip.text = RandomString();
    }

    private static string RandomString()
    {
        // The upper bound is exclusive, so Count 3 gives 0 to 2. With an empty table Range(0,0)
        // returns 0, and the default pair returned below leads to an empty string.
        int randomIndex = Random.Range(0, Strings.Count);
        KeyValuePair<int, Dictionary<string, string>> item = Strings.ElementAtOrDefault(randomIndex);
        if (!item.Equals(default(KeyValuePair<int, Dictionary<string, string>>)))
        {
            return GetString(item.Key);
        }

        return string.Empty;
    }
}
