/*
 * Displays one candy requirement and keeps its type, required amount and whether it is met, which
 * CharacterUpgradePanel reads when checking and paying. The text is blue when met and red
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUpgradeCandyRequireComp : MonoBehaviour {

    public Image img;
    public Text require;
    public bool canUpgrade;
    public int candyType;
    public int requireAmount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(int type,Sprite sprite,string require, bool canUpgrade, int rqAmount)
    {
        this.candyType = type;
        img.sprite = sprite;
        this.require.text = require;
        this.require.color = canUpgrade == true ? Color.blue : Color.red;
        this.requireAmount = rqAmount;
        this.canUpgrade = canUpgrade;
    }

}
