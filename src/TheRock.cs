/*
 * Records the rock's local position and rotation on Awake and restores both whenever it is
 * disabled.
 */
using UnityEngine;

public class TheRock : MonoBehaviour {

	Vector3 oriPos;
	Vector3 oriRotate;

	void Awake()
	{
		oriPos = transform.localPosition;
		oriRotate = transform.localEulerAngles;
	}

	void Start ()
	{
	
	}
	
	void Update () 
	{
	}

	void OnDisable()
	{
		transform.localPosition = oriPos;
		transform.localEulerAngles = oriRotate;
	}
}
