/*
 * Holds sprite-sheet grid and frame-rate settings with empty Unity callbacks.
 */
using UnityEngine;

public class AnimationSpriteSheetCsharp : MonoBehaviour {

	public float uvX = 8;
	public float uvY = 2;
	public float fps = 30;
	
	void Start () {
		
    }
	
	void Update () {

    }
}
