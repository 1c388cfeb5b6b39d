using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Add this to a Button or Toggle to give it click sounds without wiring each one by hand. If both
/// components exist, both listeners are added.
/// </summary>
public class ButtonSound : MonoBehaviour {
	// Use this for initialization

	void Start () {


		// TO SAVE TIME : just fix on Button / toggle one of these To make the sound effect on this , help me (in UI , to manage the sound made by button : instead of manual one by one)

		if (GetComponent<Button> () != null) { // for button
			GetComponent<Button> ().onClick.AddListener (() => {

				PlaySound();
			});
		}

		if (GetComponent<Toggle> () != null) { // for toggle 
			GetComponent<Toggle> ().onValueChanged.AddListener ((bool value) => {

				PlaySoundToggle(value );
			});
		}

	}


	void PlaySound(){
		// AudioManager.instance and AudioClipManager.instance must exist by the time of the click.
		AudioManager.instance.PlaySound (AudioClipManager.instance.fxButton);//play the button click sound 
	}


	void PlaySoundToggle(bool value){

		// Switching a toggle off plays nothing.
		if (value) {
			//only play sound when toggle on
			AudioManager.instance.PlaySound (AudioClipManager.instance.fxToggle);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
