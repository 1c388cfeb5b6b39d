using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text on the same object from the shared string table once at start; the text does not
/// change with a later language change.
/// </summary>
public class UISetConfigString : MonoBehaviour {

    Text text;
    public int stringId;
    // Use this for initialization
    void Start () {
        text = GetComponent<Text>();
        text.text = GameController.instance.configStrings[stringId];

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
