/*
 * Registers EndTut as the click handler of a Button on the same GameObject, when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonTutorial : MonoBehaviour
{

	[HideInInspector] public bool isOnTut = false;

	private void Start ()
	{
		if (GetComponent<Button> () != null) {
			GetComponent<Button> ().onClick.AddListener (() => {
				EndTut();
			});
		}
	}

	void EndTut ()
	{
	
	
	}



	private void Update ()
	{
	
	}
}
