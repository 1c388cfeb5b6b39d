/*
 * Loads tab-separated text assets from the Resources "Configs" folder and turns their rows into
 * dictionaries keyed by the first column, with one reader method per row layout. A single instance
 * is kept in a static field that Awake fills and the instance property looks up on demand, so
 * callers go through CSVReader.instance. Each reader returns null when its asset is missing and
 * sets the shared isNull flag, which callers check after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class CSVReader : MonoBehaviour
{
    private static CSVReader csvReader;
    /// <summary>
    /// Every reader sets this to true when its asset is missing, but only ReadCsvFile&lt;T&gt; sets
    /// it back to false on success, so a true left by another reader stays until that call.
    /// </summary>
    public bool isNull;
    public static CSVReader instance
    {
        get
        {
            // Lets callers reach the reader before its Awake has run, by searching the loaded
            // objects for the component.
            if (csvReader == null)
            {
                csvReader = FindObjectOfType<CSVReader>();
            }

            return csvReader;
        }
    }
    void Awake()
    {
        if (csvReader == null)
        {
            csvReader = this;
        }
        else if (this != csvReader)
        {
            // A second reader destroys its whole game object, so the static field keeps pointing
            // at the first one.
            Destroy(this.gameObject);
        }
    }
    void Start()
    {
    }
    public Dictionary<int, string> ReadCsvFile(string fileName)
    {
        return ReadCsvFile<int>(fileName);
    }

    public Dictionary<T, string> ReadCsvFile<T>(string fileName)
    {
        string path = "Configs/" + fileName;
        TextAsset fileDataasset = Resources.Load(path) as TextAsset;
        Dictionary<T, string> dictionary = new Dictionary<T, string>();
        isNull = fileDataasset == null;
        if (fileDataasset == null)
        {
            isNull = true;
            return null;
        }
        var lines = fileDataasset.text.Split('\n');
        // Starting at 1 skips the header row.
        for (int i = 1; i < lines.Length; i++)
        {
            lines[i] = lines[i].Trim(new char[] { '\n', '\t', ' ' });
            if (string.IsNullOrEmpty(lines[i]))
                continue;
            List<string> addStringValues = new List<string>();
            // Split() with no arguments cuts at every whitespace character, so tabs and spaces
            // both separate columns, and two tabs in a row give an empty value.
            var values = lines[i].Split();
            for (int j = 0; j < values.Length; j++)
            {
                addStringValues.Add(values[j]);
            }

            try
            {
                // The value keeps the key column too, joined by commas, so the row "3\t5\tA;B"
                // gives key 3 and value "3,5,A;B". A key that cannot convert to T, or that repeats
                // an earlier one, throws, and the empty catch drops that row.
                if (addStringValues.Count > 0)
                    dictionary.Add((T)Convert.ChangeType(addStringValues[0], typeof(T)), string.Join(",", addStringValues.ToArray()));
            }
            catch
            {
            }
        }
        return dictionary;
    }
    public Dictionary<int, Dictionary<string, string>> ReadConfigString(string fileName)
    {
        string path = "Configs/" + fileName;
        TextAsset fileDataasset = Resources.Load(path) as TextAsset;
        Dictionary<int, Dictionary<string, string>> dictionary = new Dictionary<int, Dictionary<string, string>>();
        if (fileDataasset == null)
        {
            isNull = true;
            return null;
        }
        var lines = fileDataasset.text.Split('\n');
        // The catch is inside the loop, so a bad row is dropped and the later rows are still read.
        for (int i = 1; i < lines.Length; i++)
        {
            try
            {
                string line = lines[i];
                if (string.IsNullOrEmpty(line))
                    continue;
                // Quotes are removed before splitting, so a quoted cell keeps its text but cannot
                // hold a tab.
                line = line.Replace("\"", string.Empty);
                string[] columns = line.Split('\t');

                Dictionary<string, string> dict = new Dictionary<string, string>();
                // A row with fewer than three columns, or a non-integer id, throws here or in
                // int.Parse and falls into the catch.
                dict.Add("eng", columns[1]);
                dict.Add("vn", columns[2]);
                dictionary.Add(int.Parse(columns[0]), dict);
            }
            catch (System.Exception)
            {

            }
        }
        return dictionary;
    }
    public Dictionary<string, string> TestConfig(string fileName)
    {
        string path = "Configs/" + fileName;
        TextAsset fileDataasset = Resources.Load(path) as TextAsset;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if (fileDataasset == null)
        {
            isNull = true;
            return null;
        }
        var lines = fileDataasset.text.Split('\n');
        // No header skip here; a line without a tab, such as a blank last one, is skipped, and
        // every first column must be unique or this throws.
        foreach (string line in lines)
        {
            string[] columns = line.Split('\t');
            if (columns.Length < 2)
                continue;
            dictionary.Add(columns[0], columns[1]);
        }
        return dictionary;
    }
    public Dictionary<int, int> ReadConfigGameplay(string fileName)
    {
        string path = "Configs/" + fileName;
        TextAsset fileDataasset = Resources.Load(path) as TextAsset;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        if (fileDataasset == null)
        {
            isNull = true;
            return null;
        }
        var lines = fileDataasset.text.Split('\n');
        foreach (string line in lines)
        {
            string[] columns = line.Split(':');
            // Lines are "key:value" with the key cut at its first '.', so "12.5:300" maps 12 to
            // 300. A line without ':', such as a blank last one, is skipped.
            if (columns.Length < 2)
                continue;
            dictionary.Add(int.Parse(columns[0].Split('.')[0]), int.Parse(columns[1]));
        }
        return dictionary;
    }
    public static T ParseEnum<T>(string value)
    {
        // Passing true for ignoreCase lets "left" match a member named Left; a name that matches
        // no member makes Enum.Parse throw.
        return (T)Enum.Parse(typeof(T), value, true);
    }
}
