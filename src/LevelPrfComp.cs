/*
 * Shows or hides the fill object for one level indicator when Init is called.
 */
using UnityEngine;

public class LevelPrfComp : MonoBehaviour {
    public GameObject fill;

    private void Start() {
	}

    private void Update() {
	}

    public void Init(bool isFill)
    {
        fill.SetActive(isFill);
    }
}
