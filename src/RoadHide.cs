using UnityEngine;

/// <summary>
/// Holds no behaviour; every method here is empty.
/// </summary>
public class RoadHide : MonoBehaviour {

	GameObject player;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
