/*
 * Opens the gacha object and plays the tap effect when the gacha button is clicked.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour 
{
    public GameObject gacha;

	void Start () 
    {
	
	}
	
	void Update ()
    {
	
	}

    public void OnGachaClick()
    {
        gacha.SetActive(true);
        AudioManager.instance.PlaySound(AudioClipManager.instance.fxTap);
    }

}
