/*
 * Builds the wave list for one platform combo from the asset Configs/PlatformsCombo/Combo{n}, read
 * through CSVReader.instance.ReadCsvFile. Each row becomes a ConfigWaveEachCombo holding its
 * platform count, its type names, its slot numbers and the distance to the next wave. The waves
 * are appended in row-id order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class ConfigPlatformCombo
{


    public int totalWave;
    public List<ConfigWaveEachCombo> waves = new List<ConfigWaveEachCombo>();
    public bool isNull;
    public void Init(int combo)
    {
        string path = "PlatformsCombo/Combo" + combo;
        Dictionary<int, string> config = CSVReader.instance.ReadCsvFile(path);
        // The check relies on ReadCsvFile having just set isNull for this very call.
        if (CSVReader.instance.isNull)
        {
            isNull = true;
            return;
        }
        totalWave = config.Count;
        // Row ids must run from 1 to N with no gaps, because the loop looks up config[i] for each
        // i up to the row count and a missing id throws KeyNotFoundException.
        for (int i = 1; i <= totalWave; i++)
        {
            ConfigWaveEachCombo wave = new ConfigWaveEachCombo();
            string[] columns = config[i].Split(',');
            int totalplat = int.Parse(columns[1]);
            string[] typeNames = columns[2].Split(';');
            List<string> typeEachPlat = new List<string>(typeNames);
            List<int> slot = new List<int>();
            string[] slotValues = columns[3].Split(';');
            for (int ind = 0; ind < slotValues.Length; ind++)
            {
                // Direction words are dropped and only the numbers are kept, so "Left;0;2" gives
                // the slots [0, 2].
                if (slotValues[ind] == "Left" || slotValues[ind] == "Right" || slotValues[ind] == "Up" || slotValues[ind]== "Down")
                {
                    continue;
                }    
                slot.Add(int.Parse(slotValues[ind]));
            }
            // The invariant culture makes "4.5" read as 4.5 whatever the device's locale.
            float dis = float.Parse(columns[4], CultureInfo.InvariantCulture);
            wave.Init(totalplat, typeEachPlat, slot, dis);
            waves.Add(wave);
        }
    }

}
public class ConfigWaveEachCombo
{
    public int totalPlatform;
    public List<string> typesEach;
    public List<int> slot;
    public float distanceNextWave;
    public void Init(int total, List<string> typeEach, List<int> slot, float distance)
    {
        totalPlatform = total;
        // The lists are stored as passed, not copied, so the wave shares them with the caller.
        this.typesEach = typeEach;
        this.slot = slot;
        this.distanceNextWave = distance;

    }
}
