/*
 * Flies the object in a steady circle, moving it forward 5 units per second while turning it 40
 * degrees per second about Y.
 */
using UnityEngine;
using DG.Tweening;

public class ButterFly: MonoBehaviour {
	void Start() {
		
	}

	void Update() {
		gameObject.transform.localPosition += gameObject.transform.forward * 5 * Time.deltaTime;
		gameObject.transform.localEulerAngles += new Vector3(0, 40, 0) * Time.deltaTime;
	}
}
