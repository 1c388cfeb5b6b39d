/*
 * Pulses the attached CanvasGroup's alpha every frame, always clamped to minAlpha..maxAlpha; Start
 * and re-enabling apply startValue, and disabling requests zero.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class TweenCanvasGroup : MonoBehaviour {

	private CanvasGroup _canvasGroup;
	public float startValue;

	public bool restartOnEnable;

	public float time = 3f;
	public float minAlpha = 0.2f;
	public float maxAlpha = 1f;

	void Start () {

		if (!_canvasGroup)
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}
		CanvasAlpha(startValue);
	}

	void OnEnable(){

		if (restartOnEnable) {
			CanvasAlpha(startValue);
		}
	}

	void OnDisable(){
		CanvasAlpha(0);
	}

	void Update () {

		// PingPong swings 0..time..0; with time 3, values above maxAlpha 1 clamp, holding full
		// alpha for most of each cycle.
		CanvasAlpha(Mathf.PingPong(Time.time, time));
	}

	void CanvasAlpha(float value){
	
		if (!_canvasGroup) {

			return;
		}
	
		_canvasGroup.alpha = Mathf.Clamp(value, minAlpha, maxAlpha);
	
	}
}
