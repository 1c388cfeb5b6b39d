/*
 * Fills a character menu entry: Init writes the name, a "Level: n" label and the stats text, and
 * stores the type and level numbers in public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMenuComp : MonoBehaviour {

    public Text charName;
    public Text levelText;
    public Text stats;
    public int charType;
    public int level;
    public Button btnChoose;
    public Button btnUpgrade;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(string charName, int level, string stats, int charType)
    {
        this.charName.text = charName;
        levelText.text = "Level: "+level.ToString();
        this.stats.text = stats;
        this.charType = charType;
        this.level = level;
    }
}
